/*
 * Tells whether a discount applies only to chosen entries: true just when the item is an
 * ISimpleDiscountItem whose ApplicableEntryIds is non-null, even an empty collection counting as
 * selective.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V10.Extensions
{
    [CLSCompliant(false)]
    internal static class DiscountItemExtensions
    {
        public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
        {
            if (discountItem == null)
            {
                throw new ArgumentNullException("discountItem");
            }

            var simpleDiscountItem = discountItem as ISimpleDiscountItem;

            return simpleDiscountItem != null && simpleDiscountItem.ApplicableEntryIds != null;
        }
    }
}
