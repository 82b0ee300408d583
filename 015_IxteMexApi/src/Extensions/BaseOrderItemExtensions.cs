/*
 * Reads kitchen timing and course data from an order item: when the item is an ICookingOrderItem
 * its own values are returned, otherwise start falls back to the print time, finish, packed and
 * deliver times are null, and course is 1.
 */
namespace IxteMex.Api.Extensions
{
    using System;

    using JetBrains.Annotations;

    using Brarovo.CashServer.Services.Data.Orders;

    internal static class BaseOrderItemExtensions
    {
        #region Cooking item extensions

        [CanBeNull]
        public static DateTime? GetCookingStartTime([NotNull]this IRootOrderItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            ICookingOrderItem cookingItem = item as ICookingOrderItem;

            // An item without cooking data still reports a start time (its print time) while its
            // finish time stays null.
            return cookingItem == null ? item.PrintTime : cookingItem.CookingStartTime;
        }

        [CanBeNull]
        public static DateTime? GetCookingFinishTime([NotNull]this IRootOrderItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            ICookingOrderItem cookingItem = item as ICookingOrderItem;

            return cookingItem == null ? null : cookingItem.CookingFinishTime;
        }

        [CanBeNull]
        public static DateTime? GetPackedTime([NotNull]this IRootOrderItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            // Null both for an item that is not a cooking item and for a cooking item whose packed
            // time is unset.
            return (item as ICookingOrderItem)?.PackedTime;
        }

        [CanBeNull]
        public static DateTime? GetDeliverTime([NotNull]this IRootOrderItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            return (item as ICookingOrderItem)?.DeliverTime;
        }

        public static int GetCourse([NotNull]this IRootOrderItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            ICookingOrderItem cookingItem = item as ICookingOrderItem;

            // An item that is not a cooking item counts as the first course.
            return cookingItem == null ? 1 : cookingItem.Course;
        }

        #endregion
    }
}
