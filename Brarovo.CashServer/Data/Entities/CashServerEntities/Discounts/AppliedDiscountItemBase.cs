/*
 * Shared logic for applied discounts whose amounts are held per order entry in DiscountSums, keyed
 * by order entry id. Subclasses supply the discount, the sums dictionary and the conversion and
 * clearing steps. This class answers every sum query from that one dictionary: the total, a single
 * entry's share, and the non-zero subset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	public abstract class AppliedDiscountItemBase : IAppliedDiscountItem
	{
		[NotNull]
		public abstract IDiscountItem Discount { get; }

		[NotNull]
		protected abstract IDictionary<Guid, decimal> DiscountSums { get; }

		[NotNull]
		public abstract OrderSumCorrection ConvertToServerType(decimal orderSum);

		[NotNull]
		public abstract IAppliedDiscountItem ClearFixedDiscountsExceptOfEntries(IReadOnlyCollection<IDishOrderEntry> orderEntries);

		[NotNull]
		public IReadOnlyDictionary<Guid, decimal> GetNonZeroDiscountSumsByOrderEntry()
		{
			// Builds a new dictionary that drops zero sums; for example, {a: 5, b: 0, c: -2}
			// yields {a: 5, c: -2}, while GetDiscountSum over the same data returns 3.
			return
				DiscountSums.Where(kvp => kvp.Value != 0m)
					.ToDictionary(
						kvp => kvp.Key,
						kvp => kvp.Value);
		}

		public decimal GetDiscountSum()
		{
			return DiscountSums.Values.Sum();
		}

		public bool HasNonZeroDiscountSum()
		{
			// Negative sums count as non-zero, so an item that only raises prices still returns
			// true.
			return DiscountSums.Values.Any(sum => sum != 0m);
		}

		public decimal GetDiscountSumFor([NotNull] IDishOrderEntry orderEntry)
		{
			// Null is rejected up front. An entry with no sum in DiscountSums gets 0m from
			// GetOrDefault rather than an exception.
			if (orderEntry == null) throw new ArgumentNullException("orderEntry");
			return DiscountSums.GetOrDefault(orderEntry.Id, 0m);
		}

		public decimal GetDiscountSumFor(Guid orderEntryId)
		{
			return DiscountSums.GetOrDefault(orderEntryId, 0m);
		}

		protected AppliedDiscountItemBase()
		{
		}
	}
}
