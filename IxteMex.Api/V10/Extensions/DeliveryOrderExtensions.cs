/*
 * Derives the API delivery status of a delivery order. Most cash-server delivery statuses map
 * directly. In the accounting state, a kitchen processing status, when present, is matched against
 * the delivery service's packed, cooked and cooking sets. Otherwise the states of the non-deleted
 * items decide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Api.Data.Brd;
using DeliveryStatus = IxteMex.Api.Data.Brd.DeliveryStatus;
using CashServerDeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения заказов доставки
	/// </summary>
	internal static class DeliveryOrderExtensions
	{
		public static DeliveryStatus CalculateDeliveryStatus(this IDeliveryOrder deliveryOrder)
		{
			// Item states are computed on every call, even when the delivery status turns out not
			// to need them.
			var productStates = deliveryOrder.Items
				.WhereNotDeleted()
				.Select(item => item.CalculateItemState(deliveryOrder.Status))
				.ToList();

			switch (deliveryOrder.Delivery.Status)
			{
				case CashServerDeliveryStatus.VIRTUAL:
					return DeliveryStatus.New;
				case CashServerDeliveryStatus.ACCOUNTING:
					var processingStatus = deliveryOrder.ProcessingStatus;
					if (processingStatus != null)
						return KitchenOrderStatusToDeliveryOrderStatus(processingStatus.Value);
					// Without a kitchen processing status, an accounting delivery's status comes
					// from its item states.
					return CalculateNewStatus(productStates);
				case CashServerDeliveryStatus.OnWay:
					return DeliveryStatus.Courier;
				case CashServerDeliveryStatus.COURIER_DELIVERED:
					return DeliveryStatus.COURIER_DELIVERED;
				case CashServerDeliveryStatus.Delivered:
					return DeliveryStatus.Delivered;
				case CashServerDeliveryStatus.Closed:
					return DeliveryStatus.Closed;
				case CashServerDeliveryStatus.Cancelled:
					return DeliveryStatus.Cancelled;
				default: 
					throw new ArgumentOutOfRangeException();
			}
		}

		private static DeliveryStatus CalculateNewStatus(IReadOnlyCollection<OrderProductState> productStates)
		{
			// An order with no non-deleted items counts as New.
			if (productStates.Count == 0)
				return DeliveryStatus.New;

			// Min compares the enum's underlying values, so the single lowest-valued state among
			// the items decides the status; for example, if that state is Added the delivery is
			// New.
			var minState = productStates.Min();

			switch (minState)
			{
				case OrderProductState.Added: return DeliveryStatus.New;

				case OrderProductState.PrintedNotCooking:
				case OrderProductState.CookingStarted:
					return DeliveryStatus.Cooking;

				case OrderProductState.CookingCompleted: return DeliveryStatus.Cooked;

				case OrderProductState.Served: return DeliveryStatus.Packed;

				case OrderProductState.Packed:
				case OrderProductState.JUST_ADDED:
					return DeliveryStatus.Packed;

				default:
					throw new ArgumentOutOfRangeException("minState");
			}
		}
		
		private static DeliveryStatus KitchenOrderStatusToDeliveryOrderStatus(OrderProcessingStatus orderProcessingStatus)
		{
			// The sets are checked in the order packed, cooked, cooking, and the first match wins:
			// a status found in both the packed and cooked sets gives Packed. A status in none of
			// them throws.
			if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForPacked.Contains(orderProcessingStatus))
				return DeliveryStatus.Packed;
			if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForCooked.Contains(orderProcessingStatus))
				return DeliveryStatus.Cooked;

			if (ServiceFactory.Instance.Deliveries.ProcessingStatusesForCooking.Contains(orderProcessingStatus))
				return DeliveryStatus.Cooking;

			throw new ArgumentOutOfRangeException("orderProcessingStatus");
		}
    }
}
