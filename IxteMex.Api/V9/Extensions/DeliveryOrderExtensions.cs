/*
 * Derives the API delivery status of a delivery order. Most server delivery statuses map directly.
 * Accepted orders are refined by the kitchen processing status when one is set, and otherwise by
 * the least advanced state among the order's non-deleted items.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using DeliveryStatus = IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryStatus;
using CashServerDeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Расширение для работы с <see cref="IDeliveryOrder" />.
  /// </summary>
  internal static class DeliveryOrderExtensions {

    /// <summary>
    /// Рассчитать статус доставки
    /// </summary>
    public static DeliveryStatus CalculateDeliveryStatus(this IDeliveryOrder deliveryOrder) {
      // Item states are computed for every non-deleted item before the switch, although only the
      // Accepted branch without a processing status uses them.
      var productStates = deliveryOrder.Items.WhereNotDeleted().Select((item) => item.CalculateItemState(deliveryOrder.Status)).ToList();
      
      var deliveryStatus = deliveryOrder.Delivery.Status;
      switch (deliveryStatus)
      {
        case CashServerDeliveryStatus.Uninitiated:
          return DeliveryStatus.NotAccepted;
        case CashServerDeliveryStatus.Accepted:

          // A kitchen-level processing status takes precedence over the per-item states, and the
          // items are consulted only when it is null.
          var orderProcessingStatus = deliveryOrder.ProcessingStatus;
          if (orderProcessingStatus != null)
          {
            return KitchenOrderStatusToDeliveryOrderStatus(orderProcessingStatus.Value);
          }

           return CalculateNewStatus(productStates.ToList());

        case CashServerDeliveryStatus.Cancelled:
          return DeliveryStatus.Cancelled;
        case CashServerDeliveryStatus.Picking:
          return DeliveryStatus.InPickUp;
        case CashServerDeliveryStatus.Delivering:
          return DeliveryStatus.InDelivering;
        case CashServerDeliveryStatus.Delivered:
          return DeliveryStatus.Delivered;
        case CashServerDeliveryStatus.NotDelivered:
          return DeliveryStatus.NotDelivered;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }


    /// <summary>
    /// With no items the order counts as InProgress. Otherwise Min picks the state with the lowest
    /// underlying enum value, so the least advanced item decides, whatever the others are.
    /// Reordering OrderProductState values would change the result.
    /// </summary>
    private static DeliveryStatus CalculateNewStatus(IReadOnlyCollection<OrderProductState> productStates) {
      if (productStates.Count == 0) {
        return DeliveryStatus.InProgress;
      }
      OrderProductState minState = productStates.Min();
      switch (minState) {
        case OrderProductState.WAITING:
          return DeliveryStatus.InProgress;
        case OrderProductState.COOKING:
        case OrderProductState.COOKED:
          return DeliveryStatus.Cooking;
        case OrderProductState.READY:
          return DeliveryStatus.Cooked;
        case OrderProductState.Packed:
          return DeliveryStatus.Packed;
        // Served and DELIVERED items are reported as Packed as well, since this mapping has no
        // later status for an accepted order.
        case OrderProductState.Served:
        case OrderProductState.DELIVERED:
          return DeliveryStatus.Packed;
        default:
          throw new ArgumentOutOfRangeException(nameof(minState));
      }
    }
    
    /// <summary>
    /// The configured status sets are tested in order Packed, Cooked, Cooking, so a status found in
    /// more than one set takes the first match. A status in none of them throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static DeliveryStatus KitchenOrderStatusToDeliveryOrderStatus(OrderProcessingStatus orderProcessingStatus)
    {

      if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForPacked.Contains(orderProcessingStatus))
      {
        return DeliveryStatus.Packed;
      }

      if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForCooked.Contains(orderProcessingStatus)) {
        return DeliveryStatus.Cooked;
      }

      if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForCooking.Contains(orderProcessingStatus))
      {
          return DeliveryStatus.Cooking;
      }

      throw new ArgumentOutOfRangeException("orderProcessingStatus");
    }
  }
}
