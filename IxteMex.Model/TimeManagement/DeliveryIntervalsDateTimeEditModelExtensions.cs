/*
 * Extension helpers that round delivery times to ten-minute steps, pick an order item's whole-item
 * modifiers, and resolve the restaurant section where a modifier is cooked.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Model.TimeManagement
{
    internal static class DeliveryIntervalsDateTimeEditModelExtensions {
        private static readonly TimeSpan Minutes10 = TimeSpan.FromMinutes(10d);

        public static DateTime RoundTrim(this DateTime dateTime)
        {
            if (dateTime == DateTime.MaxValue)
                return dateTime;

            // Seconds are dropped before rounding up, so 12:40:30 stays 12:40 rather than moving
            // to 12:50, and 12:31:45 becomes 12:40.
            return dateTime.Floor(TimeSpan.FromMinutes(1d)).Ceiling(Minutes10);
        }

        /// <summary>
        /// The modifiers of the whole item: a dish's choice bindings, a compound item's common modifiers.
        /// </summary>
        public static IReadOnlyList<IChoiceBindingEntry> GetCommonModifiers(this ICookingOrderItem cookingOrderItem)
        {
            // Any item that is not a product is cast to the compound interface, so other item
            // types throw InvalidCastException.
            return cookingOrderItem is IProductOrderItem productItem
                ? productItem.ChoiceBindingEntries
                : ((ICompoundOrderItem)cookingOrderItem).CommonModifiers;
        }

        public static IRestaurantSection GetCookingPlace(
            this IChoiceBindingEntry modifier,
            ICookingOrderItem cookingOrderItem)
        {
            // A modifier cooked with the main dish follows the order item's section instead of its
            // own.
            return modifier.GetCookWithMainDish()
                ? cookingOrderItem.CookingPlace
                : modifier.GetCookingPlace();
        }
    }
}
