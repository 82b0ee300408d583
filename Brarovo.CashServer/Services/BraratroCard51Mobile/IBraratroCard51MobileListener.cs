using System;

namespace Brarovo.CashServer.Services.BraratroCard51Mobile
{
	/// <summary>
	/// The main cash's listener of mobile requests that BraratroCard51MobileService starts and disposes.
	/// </summary>
	internal interface IBraratroCard51MobileListener : IDisposable
	{
	}
}
