/*
 * Keeps the per-order-entry amounts of one applied discount in a dictionary, keyed by entry id,
 * that subclasses supply, and answers totals and lookups from it. Conversion and clearing are left
 * to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using OrderSumCorrection = Brarovo.Data.OrderSumCorrection;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
  public abstract class AppliedDiscountItemBase : IAppliedDiscountItem
  {
    public abstract IDiscountItem Discount { get; }

    protected abstract IDictionary<Guid, Decimal> DiscountSums { get; }

    /// <summary>
    /// Builds a new dictionary on each call, so callers get a copy that later changes to
    /// DiscountSums do not reach.
    /// </summary>
    public IReadOnlyDictionary<Guid, Decimal> GetNonZeroDiscountSumsByOrderEntry()
    {
      return DiscountSums.Where(kvp => kvp.Value != decimal.Zero)
                         .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
    }

    public decimal GetDiscountSum()
    {
      return DiscountSums.Values.Sum();
    }

    /// <summary>
    /// Tests each value rather than the total, so sums of +5 and -5 give true even though
    /// GetDiscountSum returns 0.
    /// </summary>
    public bool HasNonZeroDiscountSum()
    {
      return DiscountSums.Values.Any(sum => sum != decimal.Zero);
    }

    public Decimal GetDiscountSumFor(IDishOrderEntry orderEntry)
    {
      if(orderEntry == null)
        throw new ArgumentNullException("orderEntry");

      return DiscountSums.GetOrDefault(orderEntry.Id);
    }

    public Decimal GetDiscountSumFor(Guid orderEntryId)
    {
      return DiscountSums.GetOrDefault(orderEntryId);
    }

    public abstract OrderSumCorrection ConvertToServerType(decimal orderSum);

    public abstract IAppliedDiscountItem ClearFixedDiscountsExceptOfEntries(IReadOnlyCollection<IDishOrderEntry> orderEntries);

    protected AppliedDiscountItemBase() { }
  }
}
