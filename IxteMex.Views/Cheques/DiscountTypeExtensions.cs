/*
 * Decides whether a discount gets its own detailed lines on a precheque.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Views.Cheques
{
    internal static class DiscountTypeExtensions
    {
        public static bool ShouldBeDetailedInPrecheque(this IDiscountItem discountItem)
        {
            if (discountItem == null)
                throw new ArgumentNullException(nameof(discountItem));

            // A simple discount limited to chosen entries or guests is always detailed, whatever
            // its type says.
            if (discountItem is ISimpleDiscountItem &&
                (((ISimpleDiscountItem) discountItem).ApplicableEntryIds != null || ((ISimpleDiscountItem) discountItem).ApplicableGuestIds != null))
                return true;

            return discountItem.Type.ShouldBeDetailedInPrecheque();
        }
    }
}
