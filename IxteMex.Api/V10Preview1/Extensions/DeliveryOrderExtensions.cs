/*
 * Derives the API delivery status shown for a delivery order. The delivery's own status decides
 * every case directly except Unconfirmed. For an unconfirmed delivery, an order kitchen processing
 * status, if present, is matched against the status sets of the deliveries service. Without one,
 * the lowest state among the order's non-deleted items is used. Item states are computed before
 * the switch, whichever branch is taken.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    static class DeliveryOrderExtensions
    {
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus CalculateDeliveryStatus(this IDeliveryOrder deliveryOrder)
        {
            // Deleted items are filtered out first, and each remaining item's state is computed
            // against the order's Status, not the delivery's.
            var productStates = deliveryOrder.Items.WhereNotDeleted().Select(item => item.CalculateItemState(deliveryOrder.Status)).ToList();
            switch (deliveryOrder.Delivery.Status)
            {
                case DeliveryStatus.New:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.New;
                case DeliveryStatus.Unconfirmed:
                    // A present processing status takes precedence over the item states. For
                    // example, a status in the packed set yields Packed regardless of what the
                    // items report.
                    return deliveryOrder.ProcessingStatus.HasValue 
                        ? KitchenOrderStatusToDeliveryOrderStatus(deliveryOrder.ProcessingStatus.Value)
                        : CalculateNewStatus(productStates);
                case DeliveryStatus.Confirmed:
                    // Confirmed maps to Courier, not to a same-named API value.
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Courier;
                case DeliveryStatus.COURIER_DELIVERED:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.COURIER_DELIVERED;
                case DeliveryStatus.Delivered:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Delivered;
                case DeliveryStatus.Closed:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Closed;
                case DeliveryStatus.Cancelled:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Cancelled;
                default:
                    // Any delivery status not listed above throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Вычисляет статус для заказа в зависимости от статусов его элементов
        /// </summary>
        /// <param name="productStates">Статусы элементов заказа</param>
        /// <returns>Статус заказа <see cref="IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus"/></returns>
        static IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus CalculateNewStatus(IReadOnlyCollection<OrderProductState> productStates)
        {
            // An order with no non-deleted items counts as New.
            if (productStates.Count == 0)
                return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.New;
            // Min compares the enum's underlying values, so the lowest state decides the order
            // status. For example, if every item is CookingCompleted, the result is Cooked.
            var minState = productStates.Min();
            switch (minState)
            {
                case OrderProductState.Added:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.New;
                // Items printed but not started and items already started both report Cooking.
                case OrderProductState.PrintedNotCooking:
                case OrderProductState.CookingStarted:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Cooking;
                case OrderProductState.CookingCompleted:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Cooked;
                case OrderProductState.Served:
                // Deleted (cancelled) items count as finished, so an order of only served and deleted
                // items is Packed.
                case OrderProductState.Deleted:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Packed;
                default:
                    // Any other state throws.
                    throw new ArgumentOutOfRangeException(nameof(minState));
            }
        }

        /// <summary>
        /// Переводит статус обработки на кухне в статус доставки
        /// </summary>
        /// <param name="orderProcessingStatus">Статус обработки на кухне</param>
        /// <returns><see cref="IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus"/></returns>
        static IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus KitchenOrderStatusToDeliveryOrderStatus(OrderProcessingStatus orderProcessingStatus)
        {
            // The sets are checked in Packed, Cooked, Cooking order, so a status present in
            // several sets takes the first match in that order.
            if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForPacked.Contains(orderProcessingStatus))
                return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Packed;
            if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForCooked.Contains(orderProcessingStatus))
                return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Cooked;
            if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForCooking.Contains(orderProcessingStatus))
                return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus.Cooking;
            // A status found in none of the three sets throws rather than falling back to a
            // default.
            throw new ArgumentOutOfRangeException(nameof(orderProcessingStatus));
        }
    }
}
