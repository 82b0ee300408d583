/*
 * Derives the API delivery status of a delivery order, and most service delivery statuses map
 * directly. During accounting, the status comes from the kitchen processing status when one is
 * set, looked up in the deliveries service's configured status sets. Otherwise it comes from the
 * least advanced state among the order's non-deleted items.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using OrderProductState = Brarovo.CashServer.Services.Data.OrderProductState;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class DeliveryOrderExtensions
  {
    /// <summary>
    /// Only the ACCOUNTING state is derived further; every other delivery status maps one to one.
    /// </summary>
    public static DeliveryStatus CalculateDeliveryStatus(this IDeliveryOrder deliveryOrder)
    {
      // Item states are computed for every non-deleted item before the switch, each from the order
      // status, even when the delivery status does not use them.
      var productStates = deliveryOrder.Items.WhereNotDeleted().Select<IRootOrderItem, OrderProductState>(item => item.CalculateItemState(deliveryOrder.Status)).ToList();
      switch (deliveryOrder.Delivery.Status)
      {
        case Brarovo.CashServer.Services.Data.DeliveryStatus.New:
          return DeliveryStatus.New;
        case Brarovo.CashServer.Services.Data.DeliveryStatus.ACCOUNTING:
          var processingStatus = deliveryOrder.ProcessingStatus;
          // A kitchen processing status takes precedence over item states. For example, a set
          // processing status found in the packed set yields Packed even if some item is only
          // Added.
          return processingStatus.HasValue ? KitchenOrderStatusToDeliveryOrderStatus(processingStatus.Value) : CalculateNewStatus(productStates);
        // OnWay is the one direct mapping that changes name; it is reported as Courier.
        case Brarovo.CashServer.Services.Data.DeliveryStatus.OnWay:
          return DeliveryStatus.Courier;
        case Brarovo.CashServer.Services.Data.DeliveryStatus.COURIER_DELIVERED:
          return DeliveryStatus.COURIER_DELIVERED;
        case Brarovo.CashServer.Services.Data.DeliveryStatus.Delivered:
          return DeliveryStatus.Delivered;
        case Brarovo.CashServer.Services.Data.DeliveryStatus.Closed:
          return DeliveryStatus.Closed;
        case Brarovo.CashServer.Services.Data.DeliveryStatus.Cancelled:
          return DeliveryStatus.Cancelled;
        default:
          // Any delivery status without a case throws ArgumentOutOfRangeException.
          throw new ArgumentOutOfRangeException();
      }
    }

    [Pure]
    private static DeliveryStatus CalculateNewStatus(IReadOnlyCollection<OrderProductState> productStates)
    {
      // An order with no remaining non-deleted items counts as New.
      if (productStates.Count == 0)
        return DeliveryStatus.New;
      // The least advanced item decides, relying on the enum order of OrderProductState. For
      // example, one Added item among cooked ones keeps the delivery New.
      switch (productStates.Min<OrderProductState>())
      {
        case OrderProductState.Added:
          return DeliveryStatus.New;
        case OrderProductState.PrintedNotCooking:
        case OrderProductState.CookingStarted:
          return DeliveryStatus.Cooking;
        case OrderProductState.CookingCompleted:
          return DeliveryStatus.Cooked;
        // Served, Packed and JUST_ADDED all yield Packed.
        case OrderProductState.Served:
          return DeliveryStatus.Packed;
        case OrderProductState.Packed:
        case OrderProductState.JUST_ADDED:
          return DeliveryStatus.Packed;
        default:
          throw new ArgumentOutOfRangeException("minState");
      }
    }

    [Pure]
    private static DeliveryStatus KitchenOrderStatusToDeliveryOrderStatus(Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus orderProcessingStatus)
    {
      // The sets are checked in the order packed, cooked, cooking, so a status present in several
      // sets takes the most advanced result. A status found in none of them throws.
      if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForPacked.Contains<Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus>(orderProcessingStatus))
        return DeliveryStatus.Packed;
      if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForCooked.Contains<Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus>(orderProcessingStatus))
        return DeliveryStatus.Cooked;
      if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForCooking.Contains<Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus>(orderProcessingStatus))
        return DeliveryStatus.Cooking;
      throw new ArgumentOutOfRangeException(nameof (orderProcessingStatus));
    }
  }
}
