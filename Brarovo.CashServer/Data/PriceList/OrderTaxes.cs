/*
 * Immutable lookup of per-entry tax breakdowns for an order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace Brarovo.CashServer.Data.PriceList
{
	/// <inheritdoc cref="IOrderTaxes"/>
	public sealed class OrderTaxes : IOrderTaxes
	{
		private readonly Dictionary<IDishOrderEntry, IOrderEntryTaxes> entryTaxes;

		/// <summary>
		/// A null source throws. Otherwise the entries are copied into a new dictionary, detaching
		/// this object from later changes to the source; looking up an entry that is not in it
		/// throws KeyNotFoundException.
		/// </summary>
		public OrderTaxes(IReadOnlyDictionary<IDishOrderEntry, IOrderEntryTaxes> entryTaxes)
		{
			if (entryTaxes == null)
				throw new ArgumentNullException(nameof(entryTaxes));

			this.entryTaxes = entryTaxes.ToDictionary(p => p.Key, p => p.Value);
		}

		/// <inheritdoc />
		public IOrderEntryTaxes this[IDishOrderEntry orderEntry] => entryTaxes[orderEntry];
	}
}
