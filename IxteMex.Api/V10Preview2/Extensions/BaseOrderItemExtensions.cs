/*
 * Derives the order item facts the API needs: a lifecycle status from the item's recorded
 * timestamps, a result sum that delegates pricing to the orders service, and a quantity for
 * cooking items. The public status method gathers the cooking and serve times through the shared
 * non-preview extension class and feeds them to a private ladder. The sum methods pass the order,
 * prices, discounts and taxes straight through unchanged.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class BaseOrderItemExtensions
  {
    public static OrderItemStatus CalculateOrderItemStatus(this IRootOrderItem orderItem)
    {
      if (orderItem == null)
        throw new ArgumentNullException(nameof (orderItem));
      return CalculateOrderItemStatus(orderItem.PrintTime, IxteMex.Api.Extensions.BaseOrderItemExtensions.GetCookingStartTime(orderItem), IxteMex.Api.Extensions.BaseOrderItemExtensions.GetCookingFinishTime(orderItem), IxteMex.Api.Extensions.BaseOrderItemExtensions.GetServeTime(orderItem));
    }

    private static OrderItemStatus CalculateOrderItemStatus(
      DateTime? printTime,
      DateTime? cookingStartTime,
      DateTime? cookingFinishTime,
      DateTime? serveTime)
    {
      // Each step checks the next timestamp in turn, so the first missing one decides the status.
      // For example, a printed item whose cooking has started but not finished is Cooking,
      // whatever the serve time holds.
      if (!printTime.HasValue)
        return OrderItemStatus.Added;
      if (!cookingStartTime.HasValue)
        return OrderItemStatus.Printed;
      if (!cookingFinishTime.HasValue)
        return OrderItemStatus.Cooking;
      return !serveTime.HasValue ? OrderItemStatus.Cooked : OrderItemStatus.Served;
    }

    public static decimal CalculateOrderRootItemResultSum(
      this IRootOrderItem orderItem,
      IBaseOrder order,
      IOrderPrices orderPrices,
      IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
      IOrderTaxes orderTaxes)
    {
      if (orderItem == null)
        throw new ArgumentNullException(nameof (orderItem));
      decimal resultSum = CalculateOrderItemResultSum((IDishOrderEntry) orderItem, order, orderPrices, appliedDiscounts, orderTaxes);
      // Time-pay service items add the result sum of each rate schedule entry to the root item's
      // own sum, and each entry is computed with the same order context.
      if (orderItem is ITimePayServiceOrderItem payServiceOrderItem)
        resultSum += payServiceOrderItem.RateScheduleEntries.Sum<IRateScheduleEntry>(ch => CalculateOrderItemResultSum(ch, order, orderPrices, appliedDiscounts, orderTaxes));
      return resultSum;
    }

    public static decimal CalculateOrderItemResultSum(
      this IDishOrderEntry orderEntry,
      IBaseOrder order,
      IOrderPrices orderPrices,
      IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
      IOrderTaxes orderTaxes)
    {
      if (orderEntry == null)
        throw new ArgumentNullException(nameof (orderEntry));
      return ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, appliedDiscounts, orderTaxes);
    }

    public static decimal GetAmount(this ICookingOrderItem cookingItem)
    {
      // Product items report their own Amount; any other cooking item is treated as a compound
      // item and measured by the compound item extension.
      if (!(cookingItem is IProductOrderItem orderItem))
        return CompoundOrderItemExtensions.GetAmount((ICompoundOrderItem) cookingItem);
      return orderItem.Amount;
    }
  }
}
