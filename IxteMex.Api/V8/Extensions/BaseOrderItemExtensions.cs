/*
 * Derives API-facing values for order items: a status read from the item's print and cooking
 * timestamps, a money sum, and an amount. The sum path runs from CalculateOrderRootItemResultSum
 * through CalculateOrderItemResultSum to the orders service held by ServiceFactory.Instance.
 * Time-pay service items add one such call per rate schedule entry. GetAmount picks its source by
 * the item's runtime interface.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using ApiOrderItemStatus = IxteMexApiV8::IxteMex.Api.Data.Orders.OrderItemStatus;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V8.Extensions
{
    internal static class BaseOrderItemExtensions
    {
        public static ApiOrderItemStatus CalculateOrderItemStatus(this IRootOrderItem orderItem)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");
            // Passes the four timestamps in lifecycle order, and the private overload decides the
            // status from which of them are still missing.
            return CalculateOrderItemStatus(orderItem.PrintTime,
                orderItem.GetCookingStartTime(), orderItem.GetCookingFinishTime(), orderItem.GetServeTime());
        }

        /// <summary>
        /// The first missing timestamp decides the status, checked in the order print, cooking
        /// start, cooking finish, serve. For example, an item that was printed and started but has
        /// no finish time yields SENT_TO_COOK. Later timestamps are not looked at once an earlier
        /// one is missing, so an item with a serve time but no print time still reports NEW.
        /// </summary>
        private static ApiOrderItemStatus CalculateOrderItemStatus(DateTime? printTime, DateTime? cookingStartTime,
            DateTime? cookingFinishTime, DateTime? serveTime)
        {
            if (!printTime.HasValue)
                return ApiOrderItemStatus.NEW;
            if (!cookingStartTime.HasValue)
                return ApiOrderItemStatus.TO_COOK;
            if (!cookingFinishTime.HasValue)
                return ApiOrderItemStatus.SENT_TO_COOK;
            if (!serveTime.HasValue)
                return ApiOrderItemStatus.COOKED;

            return ApiOrderItemStatus.SERVED;
        }

        /// <summary>
        /// Рассчитывает сумму заказанного блюда.
        /// </summary>
        /// <param name="orderItem">Позиция, для которой производится рассчет.</param>
        /// <param name="order">Заказ, в котором находится позиция.</param>
        /// <param name="orderPrices">Расчет цен для заказов</param>
        /// <param name="appliedDiscounts">Применённые скидки</param>
        /// <param name="orderTaxes">Расчёт налогов</param>
        /// <returns>Сумма позиции.</returns>
        public static decimal CalculateOrderRootItemResultSum(this IRootOrderItem orderItem, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, [CanBeNull] IOrderTaxes orderTaxes)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");
            // The item must also implement IDishOrderEntry, or this cast throws
            // InvalidCastException. This gives the item's own sum, without any rate schedule
            // entries.
            var result = ((IDishOrderEntry)orderItem).CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes);

            var timePayServiceOrderItem = orderItem as ITimePayServiceOrderItem;
            if (timePayServiceOrderItem != null)
                result += timePayServiceOrderItem.RateScheduleEntries.Sum(ch => ch.CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes));

            return result;
        }

        /// <summary>
        /// Рассчитывает сумму заказанного блюда.
        /// </summary>
        /// <param name="orderEntry">Позиция, для которой производится рассчет.</param>
        /// <param name="order">Заказ, в котором находится позиция.</param>
        /// <param name="orderPrices">Расчет цен для заказов</param>
        /// <param name="appliedDiscounts">Применённые скидки</param>
        /// <param name="orderTaxes">Расчёт налогов</param>
        /// <returns>Сумма позиции.</returns>
        public static decimal CalculateOrderItemResultSum(this IDishOrderEntry orderEntry, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, [CanBeNull] IOrderTaxes orderTaxes)
        {
            if (orderEntry == null)
                throw new ArgumentNullException("orderEntry");

            // All pricing is handed to the orders service, and a null orderTaxes is passed through
            // as given.
            return ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, appliedDiscounts, orderTaxes);
        }

        /// <summary>
        /// Product items report their own Amount. Any other item is cast to ICompoundOrderItem and
        /// measured by CompoundOrderItemExtensions, so an item of neither kind throws
        /// InvalidCastException.
        /// </summary>
        public static decimal GetAmount(this ICookingOrderItem cookingItem)
        {
            if (cookingItem is IProductOrderItem) {
                return ((IProductOrderItem) cookingItem).Amount;
            }
            return CompoundOrderItemExtensions.GetAmount((ICompoundOrderItem) cookingItem);
        }
    }
}
