/*
 * Tells whether a discount item is limited to certain order entries.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    ///     Методы расширения для работы с <see cref="IDiscountItem"/>.
    /// </summary>
    internal static class DiscountItemExtensions
    {
        public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
        {
            if (discountItem == null)
            {
                throw new ArgumentNullException(nameof(discountItem));
            }

            // True only for an ISimpleDiscountItem whose ApplicableEntryIds is set. An empty but
            // non-null set still counts, and any other item type gives false.
            return discountItem is ISimpleDiscountItem simpleDiscountItem && simpleDiscountItem.ApplicableEntryIds != null;
        }
    }
}
