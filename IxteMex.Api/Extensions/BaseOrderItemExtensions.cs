/*
 * Reads the cooking timeline and course number from any root order item. Cooking data comes back
 * only when the item also implements the cooking interface; otherwise each method returns a
 * fallback or null. Every method throws ArgumentNullException for a null item.
 */
using System;

using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Api.Extensions
{
    internal static class BaseOrderItemExtensions
    {
        /// Время начала приготовления
        public static DateTime? GetCookingStartTime(this IRootOrderItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // Items without the cooking interface use their print time as the start of cooking.
            return item is ICookingOrderItem cookingItem ? cookingItem.CookingStartTime : item.PrintTime;
        }

        /// Время окончания приготовления
        public static DateTime? GetCookingFinishTime(this IRootOrderItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // Null both for items that are not cooking items and for cooking items whose finish
            // time is unset, so callers cannot tell the two apart.
            return (item as ICookingOrderItem)?.CookingFinishTime;
        }

        /// Время упаковки
        public static DateTime? GetPackedTime(this IRootOrderItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // Null for non-cooking items, the same as in the finish-time method.
            return (item as ICookingOrderItem)?.PackedTime;
        }

        /// Время подачи блюда
        public static DateTime? GetServeTime(this IRootOrderItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            return (item as ICookingOrderItem)?.ServeTime;
        }

        /// Номер курса блюда
        public static int GetCourse(this IRootOrderItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // Non-cooking items are treated as belonging to the first course.
            return item is ICookingOrderItem cookingItem ? cookingItem.Course : 1;
        }
    }
}
