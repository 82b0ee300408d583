/*
 * Immutable per-entry price figures (payable amount, price and cost), fixed at construction.
 */
using Brarovo.CashServer.Services.Data.PriceList;

namespace Brarovo.CashServer.Data.PriceList
{
	/// <inheritdoc cref="IOrderEntryPrices"/>
	public sealed class OrderEntryPrices : IOrderEntryPrices
	{
		/// <summary>
		/// Arguments come in payable, price, cost order, which differs from the assignment order
		/// below.
		/// </summary>
		public OrderEntryPrices(decimal payableAmount, decimal price, decimal cost)
		{
			PayableAmount = payableAmount;
			Cost = cost;
			Price = price;
		}

		/// <inheritdoc />
		public decimal PayableAmount { get; }
		/// <inheritdoc />
		public decimal Price { get; }
		/// <inheritdoc />
		public decimal Cost { get; }
	}
}
