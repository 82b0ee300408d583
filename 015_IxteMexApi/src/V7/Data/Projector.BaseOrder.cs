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
		/// Builds the plugin-facing order for a server order, or returns the one already built for
		/// the same id. A delivery order gets the delivery fields plus every field a dine-in order
		/// gets; anything else is built as a plain order. Returns null for a null source.
		/// </summary>
		internal IOrder CreateFrom(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity source, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes, ICustomerEntity customer) {
			if (source == null) return null;
			Entity cached;
			// A cache hit returns the earlier object as it stands, so the prices, discounts, taxes
			// and customer passed on this call are ignored for an id that was already projected.
			if (cache.TryGetValue(source.Id, out cached)) return (IOrder) cached;

			if (source is IDeliveryOrderEntity) {
				var item = (IDeliveryOrderEntity)source;
				var obj = new DeliveryOrder(item.Id);
				// The order goes into the cache before any child object is built, so a child
				// projection that leads back to this order id gets this same instance from the
				// cache instead of recursing without end. Moving this add below the child calls
				// would break that.
				cache.Add(obj.Id, obj);
				obj.SourceId = item.Delivery.SourceId;
				obj.DeliveryId = item.Delivery.Id;
				obj.Client = CreateFrom(customer);
				obj.Courier = CreateFrom(item.Delivery.Courier); 
				obj.ExternalCourierServiceData = CreateFrom(item.Delivery.ExternalCourierServiceData);
				obj.DeliveryOperator = CreateFrom(item.Delivery.DeliveryOperator);
				obj.IsCourierSelectedManually = item.Delivery.IsCourierSelectedManually;
				obj.DeliveryStatus = item.Delivery.Status.ToApiDeliveryStatus();
				obj.CancelCause = CreateFrom(item.Delivery.CancelCause);
				obj.CancelComment = item.Delivery.CancelComment;
				obj.CancelTime = item.Delivery.CancelTime;
				obj.Phone = item.Delivery.Phone;
				obj.Email = item.Delivery.Email;
				obj.ClientName = item.Delivery.CustomerName;
				obj.Comment = item.Delivery.Comment;
				obj.Address = CreateFrom(item.Delivery.Address);
				obj.CreateTime = item.Delivery.CreateTime;
				obj.ExpectedDeliverTime = item.Delivery.DeliverTime;
				obj.ConfirmTime = item.Delivery.ConfirmTime;
				obj.CookingFinishTime = item.Delivery.CookingFinishTime;
				obj.PrintTime = item.Delivery.PrintTime;
				obj.SendTime = item.Delivery.SendTime();
				obj.ActualDeliverTime = item.Delivery.ActualTime;
				obj.DeliveryCloseTime = item.Delivery.CloseTime;
				obj.PredictedCookingCompleteTime = item.Delivery.PredictedCookingCompleteTime;
				obj.PredictedDeliveryTime = item.Delivery.PredictedDeliveryTime;
				obj.IsPrintedBillActual = item.Delivery.IsPrintedBillActual;
				// Stored as whole or fractional minutes, so 45 becomes a 45-minute span; no stored
				// value gives a null duration instead of zero.
				obj.Duration = item.Delivery.DeliveryDurationInMinutes == null
					? default(TimeSpan?)
					: TimeSpan.FromMinutes((double) item.Delivery.DeliveryDurationInMinutes.Value);
				// Taken from the configuration, so every delivery order gets the same cafe
				// address.
				obj.CafeAddress = Services.Config.CorporatedProps.Address;
				obj.HasProblem = item.Delivery.HasProblem;
				obj.ProblemComment = item.Delivery.ProblemComment;
				obj.SplitBetweenPersons = item.Delivery.SplitBetweenPersons;
				obj.MarketingSource = CreateFrom(item.Delivery.MarketingSource);
				obj.Latitude = item.Delivery.Latitude;
				obj.Longitude = item.Delivery.Longitude;
				obj.IndexInCourierRoute = item.Delivery.IndexInCourierRoute;
				obj.IsCustomerAuthorizedInBraratroBiz = item.Delivery.IsCustomerAuthorizedInBraratroBiz;
				obj.LastVerifiedDeliveryRestrictionsHash = item.Delivery.LastVerifiedDeliveryRestrictionsHash;
				obj.CustomApiData = item.Delivery.CustomApiData;
				// The same minutes-to-span conversion as for Duration, applied to the last default
				// terminal delivery duration.
				obj.ExpectedDuration = item.Delivery.LastDefaultTerminalDeliveryDurationInMinutes == null
					? default(TimeSpan?)
					: TimeSpan.FromMinutes((double) item.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value);
				obj.MovedDeliveryId = item.Delivery.MovedToDeliveryId;

				// The two sums differ in what they take in: the full sum uses only the prices,
				// while the result sum also takes in the applied discounts and taxes.
				obj.FullSum = Services.Orders.GetFullSum(item, orderPrices);
				obj.ResultSum = Services.Orders.GetResultSum(item, orderPrices, orderDiscounts, orderTaxes);
				// Discounts come from the order itself, while AppliedDiscounts come from the list
				// passed in by the caller.
				obj.Discounts = item.Discounts.Items.Select(item1 => CreateFrom(item1)).ToList();
				obj.AppliedDiscounts = orderDiscounts.Select(item1 => CreateFrom(item1)).ToList();
				obj.CustomerIds = item.CustomerIds;
				obj.Guests = item.Guests.Select(item1 => CreateFrom(item1)).ToList();
				// Each item receives the whole order together with its prices, discounts and
				// taxes, so that it can work out its own amounts.
				obj.Items = item.Items.Select(item1 => CreateFrom(item1, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
				obj.Payments = item.Payments.Select(item1 => CreateFrom(item1, source)).ToList();
				obj.Donations = item.Donations.Select(item1 => CreateFrom(item1, source)).ToList();
				obj.Status = item.Status.ToApiOrderStatus();
				obj.OpenTime = item.OpenTime;
				obj.BillTime = item.PrechequeTime;
				// An order without close info has no close time, and further down no cashier
				// either.
				obj.CloseTime = item.CloseInfo != null ? item.CloseInfo.CloseTime : default(DateTime?);
				obj.RepeatBillNumber = item.RepeatBillNumber;
				// The cast to int? makes an order with no fiscal cheque numbers give null rather
				// than 0; with several numbers only the last one is kept.
				obj.FiscalChequeNumber = item.FiscalChequeNumbersInt.Cast<int?>().LastOrDefault();
				obj.Number = item.Number;
				obj.Tables = item.Tables.Select(item1 => CreateFrom(item1)).ToList();
				obj.Waiter = CreateFrom(item.Waiter);
				obj.Cashier = CreateFrom(item.CloseInfo?.Cashier);
				obj.IsBanquetOrder = item.IsBanquetOrder();
				obj.ProcessedPaymentsSum = item.ProcessedPaymentsSum();
				obj.EstimatedGuestsCount = item.InitialGuestsAmount;
				obj.OrderType = CreateFrom(item.OrderType);
				obj.OriginName = item.OriginName;
				obj.PricingTime = item.PricingTime;
				obj.Combos = item.Combos.Select(item1 => CreateFrom(item1)).ToList();
				obj.BraratroCard51Info = CreateFrom(item.BraratroCard51Info);
				obj.WasPrepaid = item.WasPrepaid;
				obj.IsTopCookingPriority = item.IsTopCookingPriority;
				obj.CookingPriority = item.CookingPriority;
				obj.PriceCategory = CreateFrom(item.GetPriceCategory());
				obj.TabName = item.TabName;
				obj.StornedOrderId = item.SourceOrderInfo?.OrderId;
				obj.LastChangedTerminalId = item.LastChangedTerminalId;
				obj.Revision = item.SyncRevision;
				return obj;
			}
			// Dine-in orders and other non-delivery orders set Comment from the order itself; in
			// the delivery branch Comment comes from the delivery instead.
			var obj2 = new Order(source.Id);
			// Cached before its children for the same reason as the delivery branch: a nested
			// lookup by this id must find the object under construction.
			cache.Add(obj2.Id, obj2);
			obj2.FullSum = Services.Orders.GetFullSum(source, orderPrices);
			obj2.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts, orderTaxes);
			obj2.Discounts = source.Discounts.Items.Select(item2 => CreateFrom(item2)).ToList();
			obj2.AppliedDiscounts = orderDiscounts.Select(item2 => CreateFrom(item2)).ToList();
			obj2.CustomerIds = source.CustomerIds;
			obj2.Guests = source.Guests.Select(item2 => CreateFrom(item2)).ToList();
			obj2.Items = source.Items.Select(item2 => CreateFrom(item2, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
			obj2.Payments = source.Payments.Select(item2 => CreateFrom(item2, source)).ToList();
			obj2.Donations = source.Donations.Select(item2 => CreateFrom(item2, source)).ToList();
			obj2.Status = source.Status.ToApiOrderStatus();
			obj2.OpenTime = source.OpenTime;
			obj2.BillTime = source.PrechequeTime;
			obj2.CloseTime = source.CloseInfo != null ? source.CloseInfo.CloseTime : default(DateTime?);
			obj2.RepeatBillNumber = source.RepeatBillNumber;
			obj2.FiscalChequeNumber = source.FiscalChequeNumbersInt.Cast<int?>().LastOrDefault();
			obj2.Number = source.Number;
			obj2.Tables = source.Tables.Select(item2 => CreateFrom(item2)).ToList();
			obj2.Waiter = CreateFrom(source.Waiter);
			obj2.Cashier = CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier);
			obj2.IsBanquetOrder = source.IsBanquetOrder();
			obj2.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
			obj2.EstimatedGuestsCount = source.InitialGuestsAmount;
			obj2.OrderType = CreateFrom(source.OrderType);
			obj2.OriginName = source.OriginName;
			obj2.Comment = source.Comment;
			obj2.PricingTime = source.PricingTime;
			obj2.Combos = source.Combos.Select(item2 => CreateFrom(item2)).ToList();
			obj2.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
			obj2.WasPrepaid = source.WasPrepaid;
			obj2.IsTopCookingPriority = source.IsTopCookingPriority;
			obj2.CookingPriority = source.CookingPriority;
			obj2.PriceCategory = CreateFrom(source.GetPriceCategory());
			obj2.TabName = source.TabName;
			obj2.StornedOrderId = source.SourceOrderInfo?.OrderId;
			obj2.LastChangedTerminalId = source.LastChangedTerminalId;
			obj2.Revision = source.SyncRevision;
			return obj2;
		}
    }
}
