/*
 * Extension methods that work out an order item's kitchen status, price, cost and result sum for
 * the V4 API, and read its modifier bindings. Time-pay service items are costed with
 * CalculateCostWithChildren over the order's fixed price infos, and their result sum also adds
 * each rate schedule entry. Every other root item is handled as a product or dish entry. Price,
 * cost and result sum all come from the PriceList and Orders services on ServiceFactory.Instance.
 * The modifier getters return an empty sequence, not null, for items that are not products.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V4.Extensions
{
    internal static class BaseOrderItemExtensions
    {
        /// <summary>
        /// Reads the print time and the three kitchen times from the item and hands them to
        /// CalculateOrderItemStatus, which picks the status.
        /// </summary>
        public static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemStatus CalculateOrderItemProductStatus(this IRootOrderItem orderItem)
        {
            if (orderItem == null) throw new ArgumentNullException("orderItem");

            return CalculateOrderItemStatus(orderItem.PrintTime,
                orderItem.GetCookingStartTime(), orderItem.GetCookingFinishTime(), orderItem.GetServeTime());
        }

        /// <summary>
        /// Checks the times in kitchen order and returns at the first one that is missing. For
        /// example, a print time and a cooking start with no finish time gives CookingStarted. A
        /// later time never skips an earlier gap: with no print time the result is Waiting even if
        /// a serve time is set. Only when all four are set is the result Served.
        /// </summary>
        private static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemStatus CalculateOrderItemStatus(DateTime? printTime, DateTime? cookingStartTime, DateTime? cookingFinishTime, DateTime? deliverTime)
        {
            if (printTime == null)
                return IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemStatus.Waiting;
            if (cookingStartTime == null)
                return IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemStatus.Printed;
            if (cookingFinishTime == null)
                return IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemStatus.CookingStarted;
            if (deliverTime == null)
                return IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemStatus.CookingFinished;
            return IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemStatus.Served;
        }

        /// <summary>
        /// A time-pay service's price is its cost with children over the order's fixed price infos.
        /// Any other item's price is looked up in the price list for the order's price category at
        /// the item's print time.
        /// </summary>
        public static decimal CalculatePrice(this IRootOrderItem item, IBaseOrderEntity order)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (order == null) throw new ArgumentNullException("order");

            return item is ITimePayServiceOrderItem ? 
                item.CalculateCostWithChildren(ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order)) :
                ServiceFactory.Instance.PriceList.GetPriceWithCategory((IProductOrderItem) item, null, order.GetPriceCategory(), item.PrintTime);
        }

        /// <summary>
        /// Splits the same way as CalculatePrice, but a product item's value is the Cost of its own
        /// entry in the order's fixed price infos rather than a price-list lookup.
        /// </summary>
        public static decimal CalculateCost(this IRootOrderItem item, IBaseOrderEntity order)
        {
            if (item == null) throw new ArgumentNullException("item");

            var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);

            return item is ITimePayServiceOrderItem
                ? item.CalculateCostWithChildren(orderPrices)
                : orderPrices[(IProductOrderItem) item].Cost;
        }

        /// <summary>
        /// The root's own sum comes from the entry overload. For a time-pay service, each rate
        /// schedule entry is summed the same way and added: a root of 100 with entries of 20 and 30
        /// gives 150. Other items contribute only their own sum.
        /// </summary>
        public static decimal CalculateOrderItemResultSum(this IRootOrderItem orderItem, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
        {
            if (orderItem == null) throw new ArgumentNullException("orderItem");

            var sum = CalculateOrderItemResultSum((IDishOrderEntry) orderItem, order, appliedDiscounts, orderPrices);
            var service = orderItem as ITimePayServiceOrderItem;
            if (service != null)
            {
                sum += service.RateScheduleEntries.Sum(ch => CalculateOrderItemResultSum(ch, order, appliedDiscounts, orderPrices));
            }

            return sum;
        }


        /// <summary>
        /// Uses the same discounts, order and prices for every entry, so totals stay
        /// consistent across the children of a service.
        /// </summary>
        public static decimal CalculateOrderItemResultSum(this IDishOrderEntry orderEntry, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
        {
            if (orderEntry == null) throw new ArgumentNullException("orderEntry");

            
            // Tax infos are built from the same order, prices and discounts passed in, so the
            // result sum and its taxes rest on one set of inputs. They are requested again on
            // every call, including once for each child of a service.
            var resultSum = ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, appliedDiscounts, ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscounts));          
            return resultSum;
        }

        // V4 takes every root item as a product item; the server keeps modifiers on product items only (as V6's projector, other item kinds have none).
        public static IEnumerable<IChoiceBindingEntry> GetChoiceBindingEntries(this IRootOrderItem orderItem)
        {
            return (orderItem as IProductOrderItem)?.ChoiceBindingEntries ?? Enumerable.Empty<IChoiceBindingEntry>();
        }

        /// <summary>
        /// Builder counterpart of the getter above: only product item builders carry choice binding
        /// entries, and any other builder yields an empty sequence.
        /// </summary>
        public static IEnumerable<IChoiceBindingEntryBuilder> GetChoiceBindingEntries(this IRootOrderItemBuilder orderItem)
        {
            return (orderItem as IProductOrderItemBuilder)?.ChoiceBindingEntries ?? Enumerable.Empty<IChoiceBindingEntryBuilder>();
        }

        public static IEnumerable<IFixedSimpleChoiceBinding> GetFixedSimpleModifiers(this IRootOrderItem orderItem)
        {
            return (orderItem as IProductOrderItem)?.FixedSimpleModifiers ?? Enumerable.Empty<IFixedSimpleChoiceBinding>();
        }

        public static IEnumerable<IFixedGroupChoiceBinding> GetFixedGroupModifiers(this IRootOrderItem orderItem)
        {
            return (orderItem as IProductOrderItem)?.FixedGroupModifiers ?? Enumerable.Empty<IFixedGroupChoiceBinding>();
        }
    }
}
