/*
 * Immutable lookup of per-entry prices for an order, plus their total cost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace Brarovo.CashServer.Data.PriceList
{
	/// <inheritdoc cref="IOrderPrices"/>
	public sealed class OrderPrices : IOrderPrices
	{
		/// <summary>
		/// Private copy keyed by order entry.
		/// </summary>
		private readonly Dictionary<IDishOrderEntry, IOrderEntryPrices> entryPrices;

		public OrderPrices(IReadOnlyDictionary<IDishOrderEntry, IOrderEntryPrices> entryPrices)
		{
			if (entryPrices == null)
				throw new ArgumentNullException(nameof(entryPrices));

			// ToDictionary builds a separate dictionary, so later changes to the caller's
			// collection do not show up here.
			this.entryPrices = entryPrices.ToDictionary(p => p.Key, p => p.Value);
		}

		/// <inheritdoc />
		public IOrderEntryPrices this[IDishOrderEntry orderEntry] => entryPrices[orderEntry];

		/// <inheritdoc />
		public decimal GetCostSum()
		{
			// Sums Cost over all entries; an empty order gives 0.
			return entryPrices.Values.Sum(x => x.Cost);
		}
	}
}
