/*
 * Maps a root order item to an API-facing status and computes result sums and amounts for order
 * items. The status is derived from the item's print, cooking-start, cooking-finish and serve
 * timestamps. The money sums go to the order service's result-sum calculation, with the same
 * order, prices, applied discounts and taxes passed to every entry. For time-paid services, the
 * rate schedule entries' sums are added to the root item's own sum.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;
using OrderItemStatus = IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Методы расширения для элементов заказа <see cref="IRootOrderItem"/>
  /// </summary>
  internal static class BaseOrderItemExtensions {
    /// <summary>
    /// Вычислить статус элемента заказа
    /// </summary>
    public static OrderItemStatus CalculateOrderItemStatus(this IRootOrderItem orderItem) {
      // The null check runs before any timestamp is read, so a null item gives
      // ArgumentNullException rather than a NullReferenceException from the getters.
      if (orderItem == null)
        throw new ArgumentNullException(nameof(orderItem));
      return CalculateOrderItemStatus(orderItem.PrintTime,
                                      orderItem.GetCookingStartTime(),
                                      orderItem.GetCookingFinishTime(),
                                      orderItem.GetServeTime());

    }

    /// <summary>
    /// The checks run in lifecycle order and the first missing timestamp decides the status. For
    /// example, an item that is printed and cooking-started but has no finish time is COOKING, even
    /// if a serve time is set. Only when all four timestamps are present is it SERVED.
    /// </summary>
    private static OrderItemStatus CalculateOrderItemStatus(DateTime? printTime, DateTime? cookingStartTime, DateTime? cookingFinishTime, DateTime? serveTime) {
      if (printTime == null)
      {
        return OrderItemStatus.NEW;
      }
      if (cookingStartTime == null)
      {
        return OrderItemStatus.ACCEPTED;
      }
      if (cookingFinishTime == null)
      {
        return OrderItemStatus.COOKING;
      }
      if (serveTime == null)
      {
        return OrderItemStatus.COOKED;
      }

      return OrderItemStatus.SERVED;
    }

    /// <summary>
    /// Рассчитать сумму по результирующей цене корневого элемента заказа
    /// </summary>
    public static decimal CalculateOrderRootItemResultSum(this IRootOrderItem orderItem,
                                                          IBaseOrder order,
                                                          IOrderPrices orderPrices,
                                                          IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
                                                          IOrderTaxes orderTaxes) {
      if (orderItem == null)
        throw new ArgumentNullException(nameof(orderItem));
      // The cast requires every root item passed here to also implement IDishOrderEntry; otherwise
      // it throws InvalidCastException.
      decimal result = ((IDishOrderEntry)orderItem).CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes);

      // Only time-paid service items carry rate schedule entries. Each entry is summed with the
      // same order context, and an empty schedule adds 0.
      var child = orderItem as ITimePayServiceOrderItem;
      if (child != null) {
        result += child.RateScheduleEntries.Sum(ch => ch.CalculateOrderItemResultSum(order, orderPrices, appliedDiscounts, orderTaxes));
      }

      return result;
    }

    /// <summary>
    /// Рассчитать сумму по результирующей цене элемента блюда заказа
    /// </summary>
    public static decimal CalculateOrderItemResultSum(this IDishOrderEntry orderEntry,
                                                      IBaseOrder order,
                                                      IOrderPrices orderPrices,
                                                      IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
                                                      IOrderTaxes orderTaxes) {
      if (orderEntry == null)
        throw new ArgumentNullException(nameof(orderEntry));
      // The whole sum calculation is delegated to the orders service, and this method adds nothing
      // beyond the null check.
      return ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, appliedDiscounts, orderTaxes);
    }

    /// <summary>Получить сумму по элементу заказа, приготовленному на кухне.</summary>
    public static decimal GetAmount(this ICookingOrderItem cookingItem) {
      // Product items report their own Amount. Every other item is cast to ICompoundOrderItem, so
      // an item that is neither throws InvalidCastException.
      var product = cookingItem as IProductOrderItem;
      return product != null ? product.Amount : CompoundOrderItemExtensions.GetAmount((ICompoundOrderItem)cookingItem);
    }
  }
}
