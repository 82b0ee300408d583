/*
 * Tells whether a discount item applies only to selected entries.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V7Preview3.Extensions
{
    internal static class DiscountItemExtensions
    {
        public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
        {
            if (discountItem == null)
            {
                throw new ArgumentNullException("discountItem");
            }
            // Non-simple items and simple items with null ApplicableEntryIds give false; any
            // non-null list, even an empty one, gives true.
            return (discountItem as ISimpleDiscountItem)?.ApplicableEntryIds != null;
        }
    }
}
