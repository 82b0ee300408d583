using System;

namespace Brarovo.CashServer.Services.Exceptions.ProductStocks
{
	/// <summary>
	/// Stocks of product aren't maintained.
	/// </summary>
	public sealed class ProductNotMaintainedException : Exception
	{
		public ProductNotMaintainedException()
			: base("Stocks of product aren't maintained.")
		{
		}
	}
}
