/*
 * Converts a cash-server order entity into an API order object. A delivery-order entity becomes a
 * DeliveryOrder and any other entity becomes a plain Order. CreateFrom first looks up a shared
 * cache keyed by entity id. It then registers the new object in that cache before filling it.
 * Nested parts such as customers, items, payments, discounts, tables and combos are converted by
 * other CreateFrom overloads of this Projector. Totals come from Services.Orders, using the
 * prices, discounts and taxes the caller passes in.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data;
using IxteMex.Api.V7.Extensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using IOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder;
using Order = IxteMex.Api.V7.Data.Orders.Order;
using DeliveryOrder = IxteMex.Api.V7.Data.Orders.DeliveryOrder;

namespace IxteMex.Api.V7.Data {
	internal sealed partial class Projector {
		/// <summary>
		/// Returns null for a null source. A cache hit returns the earlier object unchanged, so on
		/// a repeat call for the same id the prices, discounts, taxes and customer passed in are
		/// not used. Only the delivery branch reads the customer argument; plain orders ignore it.
		/// </summary>
		internal IOrder CreateFrom(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity source, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes, ICustomerEntity customer) {
			if (source == null) return null;
			Entity cached;
			// The cached entity is cast to IOrder, so the entry under this id is expected to be an
			// order object built by this method.
			if (cache.TryGetValue(source.Id, out cached)) return (IOrder) cached;

			// Delivery orders carry the same order-level fields as plain orders plus the fields of
			// their Delivery record, so this branch fills both sets and returns early.
			if (source is IDeliveryOrderEntity) {
				var deliveryOrderEntity = (IDeliveryOrderEntity)source;
				var deliveryOrder = new DeliveryOrder(deliveryOrderEntity.Id);
				// The object is cached before any property is set, so any lookup of this id during
				// the nested conversions below returns this same instance instead of building a
				// second one.
				cache.Add(deliveryOrder.Id, deliveryOrder);
				deliveryOrder.SourceId = deliveryOrderEntity.Delivery.SourceId;
				deliveryOrder.DeliveryId = deliveryOrderEntity.Delivery.Id;
				// The client comes from the customer argument rather than from the entity's own
				// data.
				deliveryOrder.Client = CreateFrom(customer);
				deliveryOrder.Courier = CreateFrom(deliveryOrderEntity.Delivery.Courier); 
				deliveryOrder.ExternalCourierServiceData = CreateFrom(deliveryOrderEntity.Delivery.ExternalCourierServiceData);
				deliveryOrder.DeliveryOperator = CreateFrom(deliveryOrderEntity.Delivery.DeliveryOperator);
				deliveryOrder.IsCourierSelectedManually = deliveryOrderEntity.Delivery.IsCourierSelectedManually;
				deliveryOrder.DeliveryStatus = deliveryOrderEntity.Delivery.Status.ToApiDeliveryStatus();
				deliveryOrder.CancelCause = CreateFrom(deliveryOrderEntity.Delivery.CancelCause);
				deliveryOrder.CancelComment = deliveryOrderEntity.Delivery.CancelComment;
				deliveryOrder.CancelTime = deliveryOrderEntity.Delivery.CancelTime;
				deliveryOrder.Phone = deliveryOrderEntity.Delivery.Phone;
				deliveryOrder.Email = deliveryOrderEntity.Delivery.Email;
				deliveryOrder.ClientName = deliveryOrderEntity.Delivery.CustomerName;
				deliveryOrder.Comment = deliveryOrderEntity.Delivery.Comment;
				deliveryOrder.Address = CreateFrom(deliveryOrderEntity.Delivery.Address);
				deliveryOrder.CreateTime = deliveryOrderEntity.Delivery.CreateTime;
				deliveryOrder.ExpectedDeliverTime = deliveryOrderEntity.Delivery.DeliverTime;
				deliveryOrder.ConfirmTime = deliveryOrderEntity.Delivery.ConfirmTime;
				deliveryOrder.CookingFinishTime = deliveryOrderEntity.Delivery.CookingFinishTime;
				deliveryOrder.PrintTime = deliveryOrderEntity.Delivery.PrintTime;
				// Unlike the neighbouring times, the send time is computed by a SendTime() call
				// rather than read from a stored property.
				deliveryOrder.SendTime = deliveryOrderEntity.Delivery.SendTime();
				deliveryOrder.ActualDeliverTime = deliveryOrderEntity.Delivery.ActualTime;
				deliveryOrder.DeliveryCloseTime = deliveryOrderEntity.Delivery.CloseTime;
				deliveryOrder.PredictedCookingCompleteTime = deliveryOrderEntity.Delivery.PredictedCookingCompleteTime;
				deliveryOrder.PredictedDeliveryTime = deliveryOrderEntity.Delivery.PredictedDeliveryTime;
				deliveryOrder.IsPrintedBillActual = deliveryOrderEntity.Delivery.IsPrintedBillActual;
				// Minutes are turned into a TimeSpan, so 45 becomes 00:45:00, and a missing value
				// stays null rather than becoming zero.
				deliveryOrder.Duration = deliveryOrderEntity.Delivery.DeliveryDurationInMinutes == null
					? default(TimeSpan?)
					: TimeSpan.FromMinutes(deliveryOrderEntity.Delivery.DeliveryDurationInMinutes.Value);
				// The cafe address is taken from the server configuration, so every delivery order
				// built here gets the same value.
				deliveryOrder.CafeAddress = Services.Config.CorporatedProps.Address;
				deliveryOrder.HasProblem = deliveryOrderEntity.Delivery.HasProblem;
				deliveryOrder.ProblemComment = deliveryOrderEntity.Delivery.ProblemComment;
				deliveryOrder.SplitBetweenPersons = deliveryOrderEntity.Delivery.SplitBetweenPersons;
				deliveryOrder.MarketingSource = CreateFrom(deliveryOrderEntity.Delivery.MarketingSource);
				deliveryOrder.Latitude = deliveryOrderEntity.Delivery.Latitude;
				deliveryOrder.Longitude = deliveryOrderEntity.Delivery.Longitude;
				deliveryOrder.IndexInCourierRoute = deliveryOrderEntity.Delivery.IndexInCourierRoute;
				deliveryOrder.IsCustomerAuthorizedInBraratroBiz = deliveryOrderEntity.Delivery.IsCustomerAuthorizedInBraratroBiz;
				deliveryOrder.LastVerifiedDeliveryRestrictionsHash = deliveryOrderEntity.Delivery.LastVerifiedDeliveryRestrictionsHash;
				deliveryOrder.CustomApiData = deliveryOrderEntity.Delivery.CustomApiData;
				// This uses the same null-preserving minute conversion as Duration, but reads the
				// last default terminal duration instead of the delivery's own duration.
				deliveryOrder.ExpectedDuration = deliveryOrderEntity.Delivery.LastDefaultTerminalDeliveryDurationInMinutes == null
					? default(TimeSpan?)
					: TimeSpan.FromMinutes(deliveryOrderEntity.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value);
				deliveryOrder.MovedDeliveryId = deliveryOrderEntity.Delivery.MovedToDeliveryId;

				// FullSum is computed from prices alone, while ResultSum also takes the order's
				// discounts and taxes into account.
				deliveryOrder.FullSum = Services.Orders.GetFullSum(deliveryOrderEntity, orderPrices);
				deliveryOrder.ResultSum = Services.Orders.GetResultSum(deliveryOrderEntity, orderPrices, orderDiscounts, orderTaxes);
				// Discounts lists the entity's own discount entries, whereas AppliedDiscounts is
				// built from the orderDiscounts argument.
				deliveryOrder.Discounts = deliveryOrderEntity.Discounts.Items.Select(discount => CreateFrom(discount)).ToList();
				deliveryOrder.AppliedDiscounts = orderDiscounts.Select(appliedDiscount => CreateFrom(appliedDiscount)).ToList();
				deliveryOrder.CustomerIds = deliveryOrderEntity.CustomerIds;
				deliveryOrder.Guests = deliveryOrderEntity.Guests.Select(guest => CreateFrom(guest)).ToList();
				// Each deliveryOrderEntity receives the whole order together with its prices, discounts and
				// taxes, so that it can work out its own amounts.
				deliveryOrder.Items = deliveryOrderEntity.Items.Select(orderItem => CreateFrom(orderItem, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
				// Payments and donations each receive the whole source order along with their own
				// entity.
				deliveryOrder.Payments = deliveryOrderEntity.Payments.Select(payment => CreateFrom(payment, source)).ToList();
				deliveryOrder.Donations = deliveryOrderEntity.Donations.Select(donation => CreateFrom(donation, source)).ToList();
				deliveryOrder.Status = deliveryOrderEntity.Status.ToApiOrderStatus();
				deliveryOrder.OpenTime = deliveryOrderEntity.OpenTime;
				deliveryOrder.BillTime = deliveryOrderEntity.PrechequeTime;
				// When the order has no close info it counts as not closed, and CloseTime is null.
				deliveryOrder.CloseTime = deliveryOrderEntity.CloseInfo != null ? deliveryOrderEntity.CloseInfo.CloseTime : default(DateTime?);
				deliveryOrder.RepeatBillNumber = deliveryOrderEntity.RepeatBillNumber;
				// Only the last fiscal cheque number is kept. The cast to int? makes an empty list
				// give null instead of 0, so [101, 102] gives 102 and [] gives null.
				deliveryOrder.FiscalChequeNumber = deliveryOrderEntity.FiscalChequeNumbersInt.Cast<int?>().LastOrDefault();
				deliveryOrder.Number = deliveryOrderEntity.Number;
				deliveryOrder.Tables = deliveryOrderEntity.Tables.Select(table => CreateFrom(table)).ToList();
				deliveryOrder.Waiter = CreateFrom(deliveryOrderEntity.Waiter);
				// The null-conditional access gives a null cashier for an order without close
				// info; the overload is then called with null.
				deliveryOrder.Cashier = CreateFrom(deliveryOrderEntity.CloseInfo?.Cashier);
				deliveryOrder.IsBanquetOrder = deliveryOrderEntity.IsBanquetOrder();
				deliveryOrder.ProcessedPaymentsSum = deliveryOrderEntity.ProcessedPaymentsSum();
				deliveryOrder.EstimatedGuestsCount = deliveryOrderEntity.InitialGuestsAmount;
				deliveryOrder.OrderType = CreateFrom(deliveryOrderEntity.OrderType);
				deliveryOrder.OriginName = deliveryOrderEntity.OriginName;
				deliveryOrder.PricingTime = deliveryOrderEntity.PricingTime;
				deliveryOrder.Combos = deliveryOrderEntity.Combos.Select(combo => CreateFrom(combo)).ToList();
				deliveryOrder.BraratroCard51Info = CreateFrom(deliveryOrderEntity.BraratroCard51Info);
				deliveryOrder.WasPrepaid = deliveryOrderEntity.WasPrepaid;
				deliveryOrder.IsTopCookingPriority = deliveryOrderEntity.IsTopCookingPriority;
				deliveryOrder.CookingPriority = deliveryOrderEntity.CookingPriority;
				deliveryOrder.PriceCategory = CreateFrom(deliveryOrderEntity.GetPriceCategory());
				deliveryOrder.TabName = deliveryOrderEntity.TabName;
				// StornedOrderId is null unless the entity records a source order.
				deliveryOrder.StornedOrderId = deliveryOrderEntity.SourceOrderInfo?.OrderId;
				deliveryOrder.LastChangedTerminalId = deliveryOrderEntity.LastChangedTerminalId;
				// The API revision is the entity's sync revision.
				deliveryOrder.Revision = deliveryOrderEntity.SyncRevision;
				return deliveryOrder;
			}
			// Plain orders get the same order-level mapping as the delivery branch, without any
			// delivery fields.
			var order = new Order(source.Id);
			// As in the delivery branch, the order is cached before filling so nested conversions
			// see this instance.
			cache.Add(order.Id, order);
			order.FullSum = Services.Orders.GetFullSum(source, orderPrices);
			order.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts, orderTaxes);
			order.Discounts = source.Discounts.Items.Select(discount => CreateFrom(discount)).ToList();
			order.AppliedDiscounts = orderDiscounts.Select(appliedDiscount => CreateFrom(appliedDiscount)).ToList();
			order.CustomerIds = source.CustomerIds;
			order.Guests = source.Guests.Select(guest => CreateFrom(guest)).ToList();
			order.Items = source.Items.Select(orderItem => CreateFrom(orderItem, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
			order.Payments = source.Payments.Select(payment => CreateFrom(payment, source)).ToList();
			order.Donations = source.Donations.Select(donation => CreateFrom(donation, source)).ToList();
			order.Status = source.Status.ToApiOrderStatus();
			order.OpenTime = source.OpenTime;
			order.BillTime = source.PrechequeTime;
			order.CloseTime = source.CloseInfo != null ? source.CloseInfo.CloseTime : default(DateTime?);
			order.RepeatBillNumber = source.RepeatBillNumber;
			order.FiscalChequeNumber = source.FiscalChequeNumbersInt.Cast<int?>().LastOrDefault();
			order.Number = source.Number;
			order.Tables = source.Tables.Select(table => CreateFrom(table)).ToList();
			order.Waiter = CreateFrom(source.Waiter);
			// This has the same effect as the null-conditional form used for delivery orders: no
			// close info means a null cashier.
			order.Cashier = CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier);
			order.IsBanquetOrder = source.IsBanquetOrder();
			order.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
			order.EstimatedGuestsCount = source.InitialGuestsAmount;
			order.OrderType = CreateFrom(source.OrderType);
			order.OriginName = source.OriginName;
			// A plain order's comment comes from the order itself, whereas a delivery order's
			// comment is taken from its Delivery record and the order-level comment is not copied.
			order.Comment = source.Comment;
			order.PricingTime = source.PricingTime;
			order.Combos = source.Combos.Select(combo => CreateFrom(combo)).ToList();
			order.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
			order.WasPrepaid = source.WasPrepaid;
			order.IsTopCookingPriority = source.IsTopCookingPriority;
			order.CookingPriority = source.CookingPriority;
			order.PriceCategory = CreateFrom(source.GetPriceCategory());
			order.TabName = source.TabName;
			order.StornedOrderId = source.SourceOrderInfo?.OrderId;
			order.LastChangedTerminalId = source.LastChangedTerminalId;
			order.Revision = source.SyncRevision;
			return order;
		}
    }
}
