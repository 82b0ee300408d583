/*
 * Tells whether a discount item applies only to chosen entries: true just for a simple discount
 * item whose ApplicableEntryIds is set, and false for any other kind or for a null list.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V4.Extensions
{
    internal static class DiscountItemExtensions
    {
        public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
        {
            if (discountItem == null)
                throw new ArgumentNullException("discountItem");

            var simpleItem = discountItem as ISimpleDiscountItem;

            return simpleItem != null && simpleItem.ApplicableEntryIds != null;
        }
    }
}
