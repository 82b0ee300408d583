/*
 * Turns order and delivery entities into API data objects. Each mapper for an entity with an Id
 * first looks in the shared `cache` by that id and returns the object it finds. Otherwise it
 * builds the destination and adds it to `cache` before copying any fields, so a nested mapping
 * that reaches the same id gets that same instance. Nested values go through the other
 * `CreateFrom` overloads of the partial class. The workload mappers have no id, so each call
 * builds fresh objects and none are cached.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;

using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10.Data {
	internal sealed partial class Projector {
		/// <summary>
		/// On a cache hit the prices, discounts, taxes and customer passed in are ignored, and the
		/// object projected on the first call comes back unchanged. If the cache holds a different
		/// entity type under this id, the cast throws InvalidCastException.
		/// </summary>
		internal Api.Data.Orders.IDeliveryOrder CreateFrom(IDeliveryOrderEntity source, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> orderPaymentDiscounts, ICustomerEntity customer) {
			if (source == null) return null;
			Api.Data.Entity mapped;
			if (cache.TryGetValue(source.Id, out mapped)) return (Api.Data.Orders.IDeliveryOrder)mapped;
			var sourced = source;
			var destination = new Orders.DeliveryOrder(sourced.Id);
			// The order is added to the cache before its fields are filled, so nested mappers that
			// reach this id get this partly filled order back instead of building it again.
			cache.Add(destination.Id, destination);

			// `Delivery` is read here without a null check, so the entity must carry a delivery.
			destination.SourceId = sourced.Delivery.SourceId;
			destination.DeliveryId = sourced.Delivery.Id;
			//customer
			destination.Client = CreateFrom(customer);
			destination.Courier = CreateFrom(sourced.Delivery.Courier);
			destination.ExternalCourierServiceData = CreateFrom(sourced.Delivery.ExternalCourierServiceData);
			destination.DeliveryOperator = CreateFrom(sourced.Delivery.DeliveryOperator);
			destination.IsCourierSelectedManually = sourced.Delivery.IsCourierSelectedManually;
			// Delivery status is computed from the entity through an extension method rather than
			// copied from a stored field.
			destination.DeliveryStatus = sourced.CalculateDeliveryStatus();
			destination.CancelCause = CreateFrom(sourced.Delivery.CancelCause);
			destination.CancelComment = sourced.Delivery.CancelComment;
			destination.CancelTime = sourced.Delivery.CancelTime;
			destination.Phone = sourced.Delivery.Phone;
			destination.PhoneExtension = sourced.Delivery.PhoneExtension;
			destination.Email = sourced.Delivery.Email;
			destination.ClientName = sourced.Delivery.CustomerName;
			destination.Comment = sourced.Delivery.Comment;

			destination.Address = CreateFrom(sourced.Delivery.Address);
			destination.CreateTime = sourced.Delivery.CreateTime;
			destination.ExpectedDeliverTime = sourced.Delivery.DeliverTime;
			destination.ConfirmTime = sourced.Delivery.ConfirmTime;
			destination.CookingFinishTime = sourced.Delivery.CookingFinishTime;
			destination.PrintTime = sourced.Delivery.PrintTime;
			destination.PackedTime = sourced.Delivery.PackedTime;
			destination.SendTime = sourced.Delivery.SendTime();
			destination.ActualDeliverTime = sourced.Delivery.ActualTime;
			destination.DeliveryCloseTime = sourced.Delivery.CloseTime;
			destination.PredictedCookingCompleteTime = sourced.Delivery.PredictedCookingCompleteTime;
			destination.PredictedDeliveryTime = sourced.Delivery.PredictedDeliveryTime;
			destination.IsPrintedBillActual = sourced.Delivery.IsPrintedBillActual;
			// Minutes are stored as a nullable number: 45 gives a 45-minute TimeSpan, and null
			// stays null.
			destination.Duration = sourced.Delivery.DeliveryDurationInMinutes.HasValue ? TimeSpan.FromMinutes(sourced.Delivery.DeliveryDurationInMinutes.Value) : default(TimeSpan?);
			destination.FixedRestrictions = sourced.Delivery.FixedRestrictions;
			// The cafe address comes from configuration, so every delivery mapped here gets the
			// same value.
			destination.CafeAddress = Services.Config.CorporatedProps.Address;
			destination.HasProblem = sourced.Delivery.HasProblem;
			destination.ProblemComment = sourced.Delivery.ProblemComment;
			destination.SplitBetweenPersons = sourced.Delivery.SplitBetweenPersons;
			destination.MarketingSource = CreateFrom(sourced.Delivery.MarketingSource);
			destination.Latitude = sourced.Delivery.Latitude;
			destination.Longitude = sourced.Delivery.Longitude;
			destination.Zone = sourced.Delivery.Zone;
			destination.IndexInCourierRoute = sourced.Delivery.IndexInCourierRoute;
			destination.IsCustomerAuthorizedInBraratroBiz = sourced.Delivery.IsCustomerAuthorizedInBraratroBiz;
			destination.LastVerifiedDeliveryRestrictionsHash = sourced.Delivery.LastVerifiedDeliveryRestrictionsHash;
			destination.CustomApiData = sourced.Delivery.CustomApiData;
			// Uses the same minutes-to-TimeSpan rule as `Duration`, applied to the terminal's
			// default duration.
			destination.ExpectedDuration = sourced.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.HasValue ? TimeSpan.FromMinutes(sourced.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value) : default(TimeSpan?);
			destination.MovedToDeliveryId = sourced.Delivery.MovedToDeliveryId;
			destination.MovedFromDeliveryId = sourced.Delivery.MovedFromDeliveryId;
			destination.MovedToTerminalGroupId = sourced.Delivery.MovedToTerminalGroupId;
			destination.MovedFromTerminalGroupId = sourced.Delivery.MovedFromTerminalGroupId;
			destination.IsAsap = sourced.Delivery.IsAsap;
			destination.EstimatedTimeOfArrival = sourced.Delivery.EstimatedTimeOfArrival;

			// Both sums are computed from the prices passed in, and the result sum also takes the
			// given discounts and taxes into account.
			destination.FullSum = Services.Orders.GetFullSum(sourced, orderPrices);
			destination.ResultSum = Services.Orders.GetResultSum(sourced, orderPrices, orderDiscounts, orderTaxes);
			// `Discounts` come from the entity's own list, while the two lists below come from the
			// arguments; both arguments must be non-null, or `Select` throws
			// ArgumentNullException.
			destination.Discounts = sourced.Discounts.Items.Select(item => CreateFrom(item, sourced)).ToList();
			destination.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, sourced)).ToList();
			destination.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, sourced)).ToList();
			destination.CustomerIds = sourced.CustomerIds;
			destination.Guests = sourced.Guests.Select(CreateFrom).ToList();
			// Each item receives the whole pricing context so it can work out its own figures.
			destination.Items = sourced.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
			destination.RemovedItems = sourced.RemovedOrderItems.Select(CreateFrom).ToList();
			destination.Payments = sourced.Payments.Select(item => CreateFrom(item, sourced)).ToList();
			destination.Donations = sourced.Donations.Select(item => CreateFrom(item, sourced)).ToList();
			destination.Status = sourced.Status.ToApiOrderStatus();
			destination.OpenTime = sourced.OpenTime;
			destination.BillTime = sourced.PrechequeTime;
			destination.CloseTime = sourced.CloseInfo?.CloseTime;
			destination.RepeatBillNumber = sourced.RepeatBillNumber;
			destination.FiscalChequeNumbers = sourced.FiscalChequeNumbers.ToList();
			// An order counts as fiscalized before payment when it already has a fiscal document
			// sign.
			destination.IsFiscalizedBeforePayment = sourced.FiscalDocumentSign != null;
			destination.Number = sourced.Number;
			destination.Tables = sourced.Tables.Select(CreateFrom).ToList();
			destination.Waiter = CreateFrom(sourced.Waiter);
			// When `CloseInfo` is missing, the cashier mapper receives null.
			destination.Cashier = CreateFrom(sourced.CloseInfo == null ? null : sourced.CloseInfo.Cashier);
			// An empty Guid becomes null, so clients see "no reservation" rather than an all-zero
			// id.
			destination.ReserveId = sourced.ReserveId == Guid.Empty ? default(Guid?) : sourced.ReserveId;
			destination.EInvoiceOrganizationId = sourced.EInvoiceOrganizationId == Guid.Empty ? default(Guid?) : sourced.EInvoiceOrganizationId;
			destination.IsBanquetOrder = sourced.IsBanquetOrder();
			destination.IsFastFoodOrder = sourced.IsFastFoodOrder();
			destination.ProcessedPaymentsSum = sourced.ProcessedPaymentsSum();
			destination.EstimatedGuestsCount = sourced.InitialGuestsAmount;
			destination.OrderType = CreateFrom(sourced.OrderType);
			destination.OriginName = sourced.OriginName;
			destination.PricingTime = sourced.PricingTime;
			destination.Combos = sourced.Combos.Select(CreateFrom).ToList();
			destination.BraratroCard51Info = CreateFrom(sourced.BraratroCard51Info);
			destination.WasPrepaid = sourced.WasPrepaid;
			destination.IsTopCookingPriority = sourced.IsTopCookingPriority;
			destination.CookingPriority = sourced.CookingPriority;
			destination.PriceCategory = CreateFrom(sourced.GetPriceCategory());
			destination.TabName = sourced.TabName;
			destination.StornedOrderId = sourced.SourceOrderInfo?.OrderId;
			destination.LastChangedTerminalId = sourced.LastChangedTerminalId;
			destination.ExternalNumber = sourced.ExternalNumber;
			destination.ParentOrderId = sourced.ParentOrderId;
			destination.GroupOrderId = sourced.GroupOrderInfo?.OrderId;
			destination.ChequeAdditionalInfo = sourced.ChequeAdditionalInfo.ConvertToApi();
			destination.VatInvoiceParameters = sourced.VatInvoiceParameters.ConvertToApi();
			// The null-conditional call keeps a missing dictionary as null; otherwise each value
			// is converted and its key is kept.
			destination.DetailedVatInvoiceParameters = sourced.DetailedVatInvoiceParameters?.ToDictionary(pair => pair.Key, pair => pair.Value.ConvertToApi());
			// The API revision is the entity's local revision.
			destination.Revision = sourced.LocalRevision;
			return destination;
		}

		/// <summary>
		/// Maps a cooking place type through the cache. A zero cooking time becomes null, so an
		/// unset Normal time of 00:00 maps to null, while 00:20 maps to 20 minutes. Normal and Peak
		/// are checked separately.
		/// </summary>
		internal Api.Data.Orders.ICookingPlaceType CreateFrom(ICookingPlaceType source) {
			if (source == null) return null;
			Api.Data.Entity mapped;
			if (cache.TryGetValue(source.Id, out mapped)) return (Api.Data.Orders.ICookingPlaceType)mapped;
			var sourced = source;
			var destination = new Orders.CookingPlaceType(sourced.Id);
			cache.Add(destination.Id, destination);

			destination.Name = sourced.Name;
			destination.CookingTimeNormal = sourced.CookingTime.Normal != TimeSpan.Zero ? sourced.CookingTime.Normal : default(TimeSpan?);
			destination.CookingTimePeak = sourced.CookingTime.Peak != TimeSpan.Zero ? sourced.CookingTime.Peak : default(TimeSpan?);
			return destination; }

		/// <summary>
		/// Maps delivery duration settings through the cache, copying only the courier and
		/// self-service durations.
		/// </summary>
		internal Api.Data.Orders.IFrontDeliverySettings CreateFrom(IFrontDeliverySettings source) {
			if (source == null) return null;
			Api.Data.Entity mapped;
			if (cache.TryGetValue(source.Id, out mapped)) return (Api.Data.Orders.IFrontDeliverySettings)mapped;
			var sourced = source;
			var destination = new Data.Orders.FrontDeliverySettings(sourced.Id);
			cache.Add(destination.Id, destination);

			destination.CourierDeliveryDuration = sourced.CourierDeliveryDuration;
			destination.SelfServiceDeliveryDuration = sourced.SelfServiceDeliveryDuration;
			return destination;
		}

		/// <summary>
		/// Builds a new workload object on each call with no cache lookup. The kitchen and courier
		/// lists are mapped element by element, so neither list may be null.
		/// </summary>
		internal Api.Data.Orders.IDeliveryTerminalWorkload CreateFrom(IDeliveryTerminalWorkload source) {
			if (source == null) { return null; }
			return new Orders.DeliveryTerminalWorkload {
				KitchenWorkload = source.KitchenWorkload.Select(CreateFrom).ToList(),
				CourierWorkload = source.CourierWorkload.Select(CreateFrom).ToList(),
				IsTimePeak = source.IsTimePeak
				};
			}

		/// <summary>
		/// The cooking place type goes through the cached mapper, so workloads that share a type
		/// point to one API instance.
		/// </summary>
		internal Api.Data.Orders.IKitchenWorkload CreateFrom(IKitchenWorkload source) {
			if (source == null) { return null; }
			return new Orders.KitchenWorkload {
				CookingPlaceType = CreateFrom(source.CookingPlaceType),
				KitchenWorkloadInMinutes = source.KitchenWorkloadInMinutes,
				CookCount = source.CookCount
				};
			}

		/// <summary>
		/// The courier goes through its own `CreateFrom` overload. The delivery count is copied as
		/// it is.
		/// </summary>
		internal Api.Data.Orders.ICourierWorkload CreateFrom(ICourierWorkload source) {
			if (source == null) { return null; }
			return new Orders.CourierWorkload {
				Courier = CreateFrom(source.Courier),
				DeliveriesCount = source.DeliveriesCount
				};
			}

		/// <summary>
		/// Maps a client price category through the cache, and `AssignableManually` becomes
		/// `CanApplyManually`.
		/// </summary>
		internal Api.Data.Orders.IPriceCategory CreateFrom(IClientPriceCategory source) {
			if (source == null) return null;
			Api.Data.Entity mapped;
			if (cache.TryGetValue(source.Id, out mapped)) return (Api.Data.Orders.IPriceCategory)mapped;
			var sourced = source;
			var destination = new Orders.PriceCategory(sourced.Id);
			cache.Add(destination.Id, destination);

			destination.Name = sourced.Name;
			destination.Deleted = sourced.Deleted;
			destination.Code = sourced.Code;
			destination.CanApplyManually = sourced.AssignableManually;
			return destination;
		}
	}
}
