/*
 * Turns an applied card discount into the server's order sum correction. The summed per-entry
 * amounts become a percent of the order sum, and the result is either a discount card item that
 * carries the card or an order increase. Instances are built from a discount item and per-entry
 * sums, or blank through the protected constructor.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
  public class AppliedCardDiscountItem : AppliedSimpleDiscountItem
  {
    protected AppliedCardDiscountItem() { }

    public AppliedCardDiscountItem(IDiscountItem discount, IEnumerable<Framework.Common.Pair<Guid, Decimal>> discountSums)
      : base(discount, discountSums, null)
    { }

    public sealed override OrderSumCorrection ConvertToServerType(decimal orderSum)
    {
      // Casts Discount to ICardDiscountItem, so a discount of another kind throws
      // InvalidCastException here before any sum is worked out.
      IDiscountCardInfo card = ((ICardDiscountItem)Discount).Card;
      decimal discountPercent = DiscountHelper.CalculateDiscountPercent(orderSum, GetDiscountSum(), true);
      if(AppliedDiscountItemExtensions.IsDiscount(this))
      {
        return
          new DiscountCardItem(discountPercent, ((AuthData)Discount.AuthData).NullSafeConvertTo<Brarovo.Data.AuthData>(), !Discount.Type.IsAutomatic, Discount.Type.RmsDiscountType, DiscountItemStatus.Available, card.ConvertTo())
          {
            RolledCard = new Card(card.Card)
          };
      }

      // Otherwise the same percent goes out negated as an order increase, with no card and an
      // empty string.
      return
        new OrderIncrease(-discountPercent, ((AuthData)Discount.AuthData).NullSafeConvertTo<Brarovo.Data.AuthData>(), !Discount.Type.IsAutomatic, Discount.Type.RmsDiscountType, DiscountItemStatus.Available, string.Empty);
    }

    protected override AppliedSimpleDiscountItem CreateInstance()
    {
      return new AppliedCardDiscountItem();
    }
  }
}
