/*
 * Sealed exception; the first constructor runs string.Format on messageFormat, so literal braces
 * must be doubled even when no args are passed.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions.ProductStocks
{
	public sealed class ServerConnectionException : Exception
	{
		public ServerConnectionException(string messageFormat, params object[] args)
			: base(string.Format(messageFormat, args))
		{
		}

		public ServerConnectionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
