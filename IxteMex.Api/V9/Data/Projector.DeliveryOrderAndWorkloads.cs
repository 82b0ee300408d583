/*
 * Converts cash-server delivery orders, cooking place types, delivery settings, terminal workloads
 * and client price categories into V9 API objects. Objects that carry an Id are looked up in the
 * shared cache first. On a miss, they are added to the cache right after construction and before
 * their properties are filled, so later requests for the same Id get the same instance. Workload
 * objects have no Id and are rebuilt on every call, but the cooking place types inside them go
 * through the cached converter. The delivery order converter takes prices, discounts and taxes
 * computed by the caller and passes them into its sum, item and discount conversions.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.V9.Data.Orders;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// Returns null only for a null source. On a cache hit, the cached order is returned as
		/// first built, and the prices, discounts, taxes and customer passed on this call are not
		/// used.
		/// </summary>
		[CanBeNull]
		internal IDeliveryOrder CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity source, [NotNull] Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices, [NotNull] IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, [NotNull] Brarovo.CashServer.Services.Data.PriceList.IOrderTaxes orderTaxes, [NotNull] IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderPaymentDiscounts, [CanBeNull] Brarovo.CashServer.Services.Data.ICustomerEntity customer)
		{
			if (source == null)
				return null;

			IxteMex.Api.Data.Entity cached;
			// The cast assumes the cache entry under this Id is a delivery order; an entry of
			// another type would make the cast throw.
			if (cache.TryGetValue(source.Id, out cached))
				return (IDeliveryOrder) cached;

			var entity = source;
			var deliveryOrder = new DeliveryOrder(entity.Id);
			// Registering before any field is set means a cache lookup of this Id during the
			// conversions below returns this same, still partially filled, instance.
			cache.Add(deliveryOrder.Id, deliveryOrder);
			// Nearly every delivery-specific field is read through entity.Delivery, so the source
			// must have a non-null Delivery.
			deliveryOrder.SourceId = entity.Delivery.SourceId;
			deliveryOrder.DeliveryId = entity.Delivery.Id;
			// The client comes from the separately passed customer, not from the entity, so a null
			// customer leaves only the conversion of null to decide the result.
			deliveryOrder.Client = CreateFrom(customer);
			deliveryOrder.Courier = CreateFrom(entity.Delivery.Courier);
			deliveryOrder.ExternalCourierServiceData = CreateFrom(entity.Delivery.ExternalCourierServiceData);
			deliveryOrder.DeliveryOperator = CreateFrom(entity.Delivery.DeliveryOperator);
			deliveryOrder.IsCourierSelectedManually = entity.Delivery.IsCourierSelectedManually;
			// The status is computed by an extension on the entity rather than copied from a
			// stored field.
			deliveryOrder.DeliveryStatus = entity.CalculateDeliveryStatus();
			deliveryOrder.CancelCause = CreateFrom(entity.Delivery.CancelCause);
			deliveryOrder.CancelComment = entity.Delivery.CancelComment;
			deliveryOrder.CancelTime = entity.Delivery.CancelTime;
			deliveryOrder.Phone = entity.Delivery.Phone;
			deliveryOrder.PhoneExtension = entity.Delivery.PhoneExtension;
			deliveryOrder.Email = entity.Delivery.Email;
			deliveryOrder.ClientName = entity.Delivery.CustomerName;
			deliveryOrder.Comment = entity.Delivery.Comment;
			deliveryOrder.Address = CreateFrom(entity.Delivery.Address);
			deliveryOrder.CreateTime = entity.Delivery.CreateTime;
			deliveryOrder.ExpectedDeliverTime = entity.Delivery.DeliverTime;
			deliveryOrder.ConfirmTime = entity.Delivery.ConfirmTime;
			deliveryOrder.CookingFinishTime = entity.Delivery.CookingFinishTime;
			deliveryOrder.PrintTime = entity.Delivery.PrintTime;
			deliveryOrder.PackedTime = entity.Delivery.PackedTime;
			deliveryOrder.SendTime = entity.Delivery.SendTime();
			deliveryOrder.ActualDeliverTime = entity.Delivery.ActualTime;
			deliveryOrder.DeliveryCloseTime = entity.Delivery.CloseTime;
			deliveryOrder.PredictedCookingCompleteTime = entity.Delivery.PredictedCookingCompleteTime;
			deliveryOrder.PredictedDeliveryTime = entity.Delivery.PredictedDeliveryTime;
			deliveryOrder.IsPrintedBillActual = entity.Delivery.IsPrintedBillActual;
			// A null duration stays null; otherwise whole minutes become a TimeSpan, e.g. 45
			// becomes 00:45:00.
			deliveryOrder.Duration = entity.Delivery.DeliveryDurationInMinutes == null ? null : TimeSpan.FromMinutes(entity.Delivery.DeliveryDurationInMinutes.Value);
			deliveryOrder.FixedRestrictions = entity.Delivery.FixedRestrictions;
			// Taken from configuration, so every order converted here carries the same cafe
			// address regardless of its own data.
			deliveryOrder.CafeAddress = Services.Config.CorporatedProps.Address;
			deliveryOrder.HasProblem = entity.Delivery.HasProblem;
			deliveryOrder.ProblemComment = entity.Delivery.ProblemComment;
			deliveryOrder.SplitBetweenPersons = entity.Delivery.SplitBetweenPersons;
			deliveryOrder.MarketingSource = CreateFrom(entity.Delivery.MarketingSource);
			deliveryOrder.Latitude = entity.Delivery.Latitude;
			deliveryOrder.Longitude = entity.Delivery.Longitude;
			deliveryOrder.Zone = entity.Delivery.Zone;
			deliveryOrder.IndexInCourierRoute = entity.Delivery.IndexInCourierRoute;
			deliveryOrder.IsCustomerAuthorizedInBraratroBiz = entity.Delivery.IsCustomerAuthorizedInBraratroBiz;
			deliveryOrder.LastVerifiedDeliveryRestrictionsHash = entity.Delivery.LastVerifiedDeliveryRestrictionsHash;
			deliveryOrder.CustomApiData = entity.Delivery.CustomApiData;
			// Same null-preserving minutes-to-TimeSpan conversion as Duration, applied to the
			// terminal's last default delivery duration.
			deliveryOrder.ExpectedDuration = entity.Delivery.LastDefaultTerminalDeliveryDurationInMinutes == null ? null : TimeSpan.FromMinutes(entity.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value);
			deliveryOrder.MovedToDeliveryId = entity.Delivery.MovedToDeliveryId;
			deliveryOrder.MovedFromDeliveryId = entity.Delivery.MovedFromDeliveryId;
			deliveryOrder.MovedToTerminalGroupId = entity.Delivery.MovedToTerminalGroupId;
			deliveryOrder.MovedFromTerminalGroupId = entity.Delivery.MovedFromTerminalGroupId;
			deliveryOrder.IsAsap = entity.Delivery.IsAsap;
			deliveryOrder.EstimatedTimeOfArrival = entity.Delivery.EstimatedTimeOfArrival;

			// Both sums are computed by the orders service from the caller's price data. The
			// result sum additionally depends on the applied discounts and taxes, so passing stale
			// inputs gives stale totals.
			deliveryOrder.FullSum = Services.Orders.GetFullSum(entity, orderPrices);
			deliveryOrder.ResultSum = Services.Orders.GetResultSum(entity, orderPrices, orderDiscounts, orderTaxes);
			// Three separate discount lists are built: the entity's own discount items, the
			// caller's applied discounts and the caller's payment discounts. Each is converted
			// together with the source order.
			deliveryOrder.Discounts = entity.Discounts.Items.Select(item => CreateFrom(item, source)).ToList();
			deliveryOrder.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
			deliveryOrder.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
			deliveryOrder.CustomerIds = entity.CustomerIds;
			deliveryOrder.Guests = entity.Guests.Select(CreateFrom).ToList();
			// Each item receives the same prices, discounts and taxes as the order, so item-level
			// figures are derived from the same inputs as the order sums.
			deliveryOrder.Items = entity.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
			deliveryOrder.RemovedItems = entity.RemovedOrderItems.Select(CreateFrom).ToList();
			deliveryOrder.Payments = entity.Payments.Select(item => CreateFrom(item, source)).ToList();
			deliveryOrder.Donations = entity.Donations.Select(item => CreateFrom(item, source)).ToList();
			deliveryOrder.Status = entity.Status.ToApiOrderStatus();
			deliveryOrder.OpenTime = entity.OpenTime;
			deliveryOrder.BillTime = entity.PrechequeTime;
			// An order without close info gets a null close time; the cashier below is handled the
			// same way by passing null to its converter.
			deliveryOrder.CloseTime = entity.CloseInfo?.CloseTime;
			deliveryOrder.RepeatBillNumber = entity.RepeatBillNumber;
			deliveryOrder.FiscalChequeNumbers = entity.FiscalChequeNumbers.ToList();
			// True whenever a fiscal document sign exists, whatever its content.
			deliveryOrder.IsFiscalizedBeforePayment = entity.FiscalDocumentSign != null;
			deliveryOrder.Number = entity.Number;
			deliveryOrder.Tables = entity.Tables.Select(CreateFrom).ToList();
			deliveryOrder.Waiter = CreateFrom(entity.Waiter);
			deliveryOrder.Cashier = CreateFrom(entity.CloseInfo == null ? null : entity.CloseInfo.Cashier);
			// Guid.Empty is turned into null, so API consumers see a missing reserve rather than
			// an all-zero id; the next line does the same for the e-invoice organization.
			deliveryOrder.ReserveId = entity.ReserveId == Guid.Empty ? null : entity.ReserveId;
			deliveryOrder.EInvoiceOrganizationId = entity.EInvoiceOrganizationId == Guid.Empty ? null : entity.EInvoiceOrganizationId;
			deliveryOrder.IsBanquetOrder = entity.IsBanquetOrder();
			deliveryOrder.IsFastFoodOrder = entity.IsFastFoodOrder();
			deliveryOrder.ProcessedPaymentsSum = entity.ProcessedPaymentsSum();
			deliveryOrder.EstimatedGuestsCount = entity.InitialGuestsAmount;
			deliveryOrder.OrderType = CreateFrom(entity.OrderType);
			deliveryOrder.OriginName = entity.OriginName;
			deliveryOrder.PricingTime = entity.PricingTime;
			deliveryOrder.Combos = entity.Combos.Select(CreateFrom).ToList();
			deliveryOrder.BraratroCard51Info = CreateFrom(entity.BraratroCard51Info);
			deliveryOrder.WasPrepaid = entity.WasPrepaid;
			deliveryOrder.IsTopCookingPriority = entity.IsTopCookingPriority;
			deliveryOrder.CookingPriority = entity.CookingPriority;
			deliveryOrder.PriceCategory = CreateFrom(entity.GetPriceCategory());
			deliveryOrder.TabName = entity.TabName;
			// Null when the order has no source order info.
			deliveryOrder.StornedOrderId = entity.SourceOrderInfo?.OrderId;
			deliveryOrder.LastChangedTerminalId = entity.LastChangedTerminalId;
			deliveryOrder.ExternalNumber = entity.ExternalNumber;
			deliveryOrder.ParentOrderId = entity.ParentOrderId;
			// Null when the order has no group order info.
			deliveryOrder.GroupOrderId = entity.GroupOrderInfo?.OrderId;
			deliveryOrder.ChequeAdditionalInfo = entity.ChequeAdditionalInfo.ConvertToApi();
			deliveryOrder.VatInvoiceParameters = entity.VatInvoiceParameters.ConvertToApi();
			// Null when the entity has none; otherwise a new dictionary with the same keys and
			// each value converted.
			deliveryOrder.DetailedVatInvoiceParameters = entity.DetailedVatInvoiceParameters?.ToDictionary(pair => pair.Key, pair => pair.Value.ConvertToApi());
			// The API revision is the entity's local revision.
			deliveryOrder.Revision = entity.LocalRevision;
			return deliveryOrder;
		}

		/// <summary>
		/// Cached by Id like the delivery order; only the name is copied.
		/// </summary>
		[CanBeNull]
		internal ICookingPlaceType CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.ICookingPlaceType source)
		{
			if (source == null)
				return null;

			IxteMex.Api.Data.Entity item;
			if (cache.TryGetValue(source.Id, out item))
				return (ICookingPlaceType) item;

			var entity = source;
			var cps = new CookingPlaceType(entity.Id);
			cache.Add(cps.Id, cps);
			cps.Name = entity.Name;
			return cps;
		}

		/// <summary>
		/// Cached by Id; only the courier and self-service delivery durations are copied.
		/// </summary>
		[CanBeNull]
		internal IFrontDeliverySettings CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IFrontDeliverySettings source)
		{
			if (source == null)
				return null;

			IxteMex.Api.Data.Entity item;
			if (cache.TryGetValue(source.Id, out item))
				return (IFrontDeliverySettings) item;

			var entity = source;
			var fds = new FrontDeliverySettings(entity.Id);
			cache.Add(fds.Id, fds);
			fds.CourierDeliveryDuration = entity.CourierDeliveryDuration;
			fds.SelfServiceDeliveryDuration = entity.SelfServiceDeliveryDuration;
			return fds;
		}

		/// <summary>
		/// Not cached: each call builds a new object. A null entry in either list becomes a null
		/// entry in the result, because the element converters below return null for null.
		/// </summary>
		[CanBeNull]
		internal IDeliveryTerminalWorkload CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source)
		{
			if (source == null)
				return null;

			var entity = source;
			return new DeliveryTerminalWorkload
			{
				KitchenWorkload = entity.KitchenWorkload.Select(CreateFrom).ToList(),
				CourierWorkload = source.CourierWorkload.Select(CreateFrom).ToList(),
				IsTimePeak = entity.IsTimePeak
			};
		}

		/// <summary>
		/// Not cached itself, but the cooking place type goes through the cached converter, so
		/// workloads for the same cooking place type share one instance.
		/// </summary>
		[CanBeNull]
		internal IKitchenWorkload CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IKitchenWorkload source)
		{
			if (source == null)
				return null;

			var entity = source;
			return new KitchenWorkload
			{
				CookingPlaceType = CreateFrom(source.CookingPlaceType),
				KitchenWorkloadInMinutes = entity.KitchenWorkloadInMinutes,
				CookCount = entity.CookCount
			};
		}

		/// <summary>
		/// Built fresh on every call; only the courier is converted, and the deliveries count is
		/// copied.
		/// </summary>
		[CanBeNull]
		internal ICourierWorkload CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.ICourierWorkload source)
		{
			if (source == null)
				return null;

			var entity = source;
			return new CourierWorkload
			{
				Courier = CreateFrom(source.Courier),
				DeliveriesCount = entity.DeliveriesCount
			};
		}

		/// <summary>
		/// Cached by Id. Deleted categories are still converted, with the flag copied, and the
		/// source's AssignableManually is exposed as CanApplyManually.
		/// </summary>
		[CanBeNull]
		internal IPriceCategory CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IClientPriceCategory source)
		{
			if (source == null)
				return null;

			IxteMex.Api.Data.Entity item;
			if (cache.TryGetValue(source.Id, out item))
				return (IPriceCategory) item;

			var entity = source;
			var priceCategory = new PriceCategory(entity.Id);
			cache.Add(priceCategory.Id, priceCategory);
			priceCategory.Name = entity.Name;
			priceCategory.Deleted = entity.Deleted;
			priceCategory.Code = entity.Code;
			priceCategory.CanApplyManually = entity.AssignableManually;
			return priceCategory;
		}
	}
}
