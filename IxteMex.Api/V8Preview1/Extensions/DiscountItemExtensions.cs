using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V8Preview1.Extensions
{
    /// <summary>
    /// Методы-расширения для <see cref="IDiscountItem" />.
    /// </summary>
    internal static class DiscountItemExtensions
    {
        /// <summary>
        /// Применена ли скидка к выбранным позициям заказа.
        /// </summary>
        /// <param name="discountItem">Скидка или наценка.</param>
        /// <returns>Применена ли скидка к выбранным позициям заказа.</returns>
        public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
        {
            if (discountItem is null)
            {
                throw new ArgumentNullException(nameof(discountItem));
            }

            // An item counts as selectively applied when it is a simple discount with an entry
            // list, even an empty one. A null list means the discount applies to the whole order.
            return discountItem is ISimpleDiscountItem simpleDiscount && simpleDiscount.ApplicableEntryIds != null;
        }
    }
}
