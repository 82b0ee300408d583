/*
 * Derives API-facing facts about order items: a preparation status from the item's print,
 * cooking-start, cooking-finish and serve timestamps, a result sum, an amount and a course. The
 * public status method reads the four timestamps and passes them to a private method that checks
 * them in pipeline order. Sums go through the shared ServiceFactory instance. The order service
 * sums each dish entry, using tax information that the price-list service computes or fetches for
 * the same order, prices and discounts. A time-pay service item also adds the sums of its rate
 * schedule entries.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using OrderItemStatus = IxteMexApiV6::IxteMex.Api.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.V6.Extensions
{
    static class BaseOrderItemExtensions
    {
        public static OrderItemStatus CalculateOrderItemStatus(this IRootOrderItem orderItem)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            return CalculateOrderItemStatus(orderItem.PrintTime, orderItem.GetCookingStartTime(), orderItem.GetCookingFinishTime(), orderItem.GetServeTime());
        }

        /// <summary>
        /// Checks the timestamps in order and returns the stage of the first one that is missing,
        /// so later timestamps are ignored once an earlier one is null. For example, an item that
        /// is printed and started but not finished gives COOKING even if a serve time is set.
        /// </summary>
        private static OrderItemStatus CalculateOrderItemStatus(DateTime? printTime, DateTime? cookingStartTime, DateTime? cookingFinishTime, DateTime? deliverTime)
        {
            if (printTime == null)
            {
                return OrderItemStatus.NOT_SENT_TO_COOKING;
            }

            if (cookingStartTime == null)
            {
                return OrderItemStatus.IN_COOKING_QUEUE;
            }

            if (cookingFinishTime == null)
            {
                return OrderItemStatus.COOKING;
            }

            if (deliverTime == null)
            {
                return OrderItemStatus.WAITING_FOR_DELIVERY;
            }

            return OrderItemStatus.DELIVERED;
        }

        public static decimal CalculateOrderRootItemResultSum(this IRootOrderItem orderItem, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            // The root item is cast to IDishOrderEntry so its own sum goes through the same
            // service call as its child entries. The cast throws if the item does not implement
            // that interface.
            var sum = ((IDishOrderEntry)orderItem).CalculateOrderItemResultSum(order, appliedDiscounts, orderPrices);

            var timePayServiceItem = orderItem as ITimePayServiceOrderItem;
            // Only time-pay service items add rate schedule entries; any other item returns just
            // its own sum. Example: an own sum of 100 plus entries of 30 and 20 gives 150.
            if (timePayServiceItem != null)
                sum += timePayServiceItem.RateScheduleEntries.Sum(ch => ch.CalculateOrderItemResultSum(order, appliedDiscounts, orderPrices));

            return sum;
        }

        public static decimal CalculateOrderItemResultSum(this IDishOrderEntry orderEntry, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
        {
            if (orderEntry == null)
                throw new ArgumentNullException("orderEntry");

            // Tax information is requested on every call, so summing several rate schedule entries
            // repeats this lookup once per entry.
            return ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, appliedDiscounts,
                ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscounts));
        }

        public static decimal GetAmount(this ICookingOrderItem cookingItem)
        {
            var productItem = cookingItem as IProductOrderItem;

            // Anything that is not a product item is cast to a compound item, and the cast throws
            // InvalidCastException for any other non-null kind.
            return productItem != null ? productItem.Amount : CompoundOrderItemExtensions.GetAmount((ICompoundOrderItem)cookingItem);
        }

        public static OrderItemCourse GetCourse(this ICookingOrderItem cookingOrderItem)
        {
            if (cookingOrderItem == null)
            {
                throw new ArgumentNullException("cookingOrderItem");
            }

            // Enum.IsDefined guards the cast, so a raw course number with no OrderItemCourse
            // member never comes back as an undefined enum value.
            if (Enum.IsDefined(typeof(OrderItemCourse), cookingOrderItem.Course))
                return (OrderItemCourse)cookingOrderItem.Course;

            // если курс не определен, вернем DIFFERENT_COURSES
            return OrderItemCourse.DIFFERENT_COURSES;
        }
    }
}
