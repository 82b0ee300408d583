/*
 * Tells whether a discount applies only to selected order entries.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V8.Extensions
{
    internal static class DiscountItemExtensions
    {
        public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
        {
            if (discountItem == null)
                throw new ArgumentNullException(nameof(discountItem));

            // True only for a simple discount whose ApplicableEntryIds is not null, even when it
            // is empty. Every other discount kind gives false.
            return (discountItem as ISimpleDiscountItem)?.ApplicableEntryIds != null;
        }
    }
}
