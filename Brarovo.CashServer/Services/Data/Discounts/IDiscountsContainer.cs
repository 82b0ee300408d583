/*
 * Holds an order's discounts: mutable collections of active items and disabled types, a read-only
 * set of fixed applied discounts, and operations that add, remove, disable, reset and re-fix them.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.Services.Data.Discounts
{
	public interface IDiscountsContainer
	{
		ICollection<IDiscountItem> Items { get; }
		ICollection<IBaseDiscountType> DisabledItems { get; }
		/// <summary>
		/// Exposed read-only, unlike Items and DisabledItems, which callers can mutate directly as
		/// well as through Add, Remove and Disable.
		/// </summary>
		IReadOnlyCollection<IAppliedDiscountItem> FixedAppliedDiscounts { get; }

		void Add(IDiscountItem discountItem);
		void Remove(IDiscountItem discountItem);
		void Disable(IBaseDiscountType discountItem);
		void Reset();
		void ClearFixedDiscountsExceptOfEntries(IEnumerable<IDishOrderEntry> includedEntries);
		void RefixRoundDiscounts(IBaseOrderBuilder order);
	}
}
