/*
 * Application exception that carries a mobile error code, so the listener's fault response can
 * report that code.
 */
using System;

namespace Brarovo.CashServer.Services.BraratroCard51Mobile
{
	[Serializable]
	internal sealed class BraratroCard51MobileException : ApplicationException
	{
		public BraratroCard51MobileException(string message, BraratroCard51MobileExceptionCode code) : base(message)
		{
			Code = code;
		}

		public BraratroCard51MobileExceptionCode Code { get; }
	}
}
