/*
 * An applied correction discount that builds on the simple applied discount with the same
 * per-entry sums and keeps that behaviour, except that clearing fixed discounts leaves it as it
 * is.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
  internal sealed class AppliedCorrectionDiscountItem : AppliedSimpleDiscountItem, IAppliedCorrectionDiscountItem
  {
    private AppliedCorrectionDiscountItem() { }

    public AppliedCorrectionDiscountItem(IDiscountItem discount, IEnumerable<Framework.Common.Pair<Guid, Decimal>> discountSums)
      : base(discount, discountSums, null)
    { }

    /// <inheritdoc />
    /// <remarks>
    /// Для наценок никак не связанных с блюдами логика очистки зафиксированных элементов не требуется.
    /// </remarks>
    public override IAppliedDiscountItem ClearFixedDiscountsExceptOfEntries(IReadOnlyCollection<IDishOrderEntry> orderEntries)
    {
      // Returns this same instance unchanged and ignores orderEntries, so even a null collection
      // does not throw.
      return this;
    }
  }
}
