/*
 * Tells whether a discount applies only to selected order entries.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V6.Extensions
{
    static class DiscountItemExtensions
    {
        public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
        {
            if (discountItem == null)
                throw new ArgumentNullException("discountItem");

            // Only simple discounts can be selective, and any other discount kind returns false. A
            // non-null ApplicableEntryIds counts as selective even when it is empty.
            var simpleDiscount = discountItem as ISimpleDiscountItem;
            return simpleDiscount != null && simpleDiscount.ApplicableEntryIds != null;
        }
    }
}
