/*
 * Converts cash-server delivery orders and related delivery data into API objects of the aliased
 * V10Preview1 assembly. Every overload returns null for null input. Overloads keyed by Id first
 * look in the shared cache dictionary, and they register the new target before filling it, so
 * repeated or nested references to one Id resolve to a single object. The delivery-order method
 * copies delivery fields, asks Services.Orders for sums, and hands the source order and the
 * precomputed prices, discounts and taxes to other overloads for discounts, items and payments.
 * The workload overloads build fresh objects on every call and skip the cache.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;


namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed partial class Projector
	{
		/// <summary>
		/// The caller supplies prices, applied discounts and taxes; they feed both the order sums
		/// and the item conversion. The customer argument becomes Client, while orderDiscounts and
		/// orderPaymentDiscounts become AppliedDiscounts and PaymentDiscounts.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder CreateFrom(IDeliveryOrderEntity source, IOrderPrices orderPrices,
			IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes,
			IReadOnlyCollection<IAppliedDiscountItem> orderPaymentDiscounts, ICustomerEntity customer)
		{
			if (source == null)
			{
				return null;
			}

			// A cache hit returns the earlier projection cast to the delivery-order type. If an
			// object of another type was cached under the same Id, the cast throws
			// InvalidCastException.
			if (cache.TryGetValue(source.Id, out var result))
			{
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder)result;
			}

			var entity = source;
			var target = new Data.Orders.DeliveryOrder(entity.Id);
			// The target is cached before its properties are set, so nested conversions that reach
			// this Id get this same object instead of recursing. Because the lookup above missed,
			// Add cannot meet a duplicate key here.
			cache.Add(target.Id, target);
			// From here on, every delivery field is read through entity.Delivery, which must be
			// non-null.
			target.SourceId = entity.Delivery.SourceId;
			target.DeliveryId = entity.Delivery.Id;
			target.Client = this.CreateFrom(customer);
			target.Courier = this.CreateFrom(entity.Delivery.Courier);
			target.ExternalCourierServiceData =
				this.CreateFrom(entity.Delivery.ExternalCourierServiceData);
			target.DeliveryOperator = this.CreateFrom(entity.Delivery.DeliveryOperator);
			target.IsCourierSelectedManually = entity.Delivery.IsCourierSelectedManually;
			// The status is calculated from the entity by an extension rather than copied from a
			// stored field.
			target.DeliveryStatus = entity.CalculateDeliveryStatus();
			target.CancelCause = this.CreateFrom(entity.Delivery.CancelCause);
			target.CancelComment = entity.Delivery.CancelComment;
			target.CancelTime = entity.Delivery.CancelTime;
			target.Phone = entity.Delivery.Phone;
			target.PhoneExtension = entity.Delivery.PhoneExtension;
			target.Email = entity.Delivery.Email;
			target.ClientName = entity.Delivery.CustomerName;
			target.Comment = entity.Delivery.Comment;
			target.Address = this.CreateFrom(entity.Delivery.Address);
			target.CreateTime = entity.Delivery.CreateTime;
			target.ExpectedDeliverTime = entity.Delivery.DeliverTime;
			target.ConfirmTime = entity.Delivery.ConfirmTime;
			target.CookingFinishTime = entity.Delivery.CookingFinishTime;
			target.PrintTime = entity.Delivery.PrintTime;
			target.PackedTime = entity.Delivery.PackedTime;
			// Unlike the other timestamps, the send time comes from a method call on the delivery.
			target.SendTime = entity.Delivery.SendTime();
			target.ActualDeliverTime = entity.Delivery.ActualTime;
			target.DeliveryCloseTime = entity.Delivery.CloseTime;
			target.PredictedCookingCompleteTime = entity.Delivery.PredictedCookingCompleteTime;
			target.PredictedDeliveryTime = entity.Delivery.PredictedDeliveryTime;
			// Nullable minutes become a TimeSpan: 45 gives a duration of 45 minutes, and null
			// stays null.
			target.Duration = entity.Delivery.DeliveryDurationInMinutes == null ?
                null :
				TimeSpan.FromMinutes((double)entity.Delivery.DeliveryDurationInMinutes);
			target.IsPrintedBillActual = entity.Delivery.IsPrintedBillActual;
			target.FixedRestrictions = entity.Delivery.FixedRestrictions;
			// The cafe address comes from the global configuration, not from the order, so all
			// delivery orders get the same value.
			target.CafeAddress = Services.Config.CorporatedProps.Address;
			target.HasProblem = entity.Delivery.HasProblem;
			target.ProblemComment = entity.Delivery.ProblemComment;
			target.SplitBetweenPersons = entity.Delivery.SplitBetweenPersons;
			target.MarketingSource = this.CreateFrom(entity.Delivery.MarketingSource);
			target.Latitude = entity.Delivery.Latitude;
			target.Longitude = entity.Delivery.Longitude;
			target.Zone = entity.Delivery.Zone;
			target.IndexInCourierRoute = entity.Delivery.IndexInCourierRoute;
			target.IsCustomerAuthorizedInBraratroBiz = entity.Delivery.IsCustomerAuthorizedInBraratroBiz;
			target.LastVerifiedDeliveryRestrictionsHash =
				entity.Delivery.LastVerifiedDeliveryRestrictionsHash;
			target.CustomApiData = entity.Delivery.CustomApiData;
			// This uses the same minutes-to-TimeSpan conversion as Duration, applied to the last
			// default terminal duration.
			target.ExpectedDuration = entity.Delivery.LastDefaultTerminalDeliveryDurationInMinutes == null ?
                null :
				TimeSpan.FromMinutes((double)entity.Delivery.LastDefaultTerminalDeliveryDurationInMinutes);
			target.MovedToDeliveryId = entity.Delivery.MovedToDeliveryId;
			target.MovedFromDeliveryId = entity.Delivery.MovedFromDeliveryId;
			target.MovedToTerminalGroupId = entity.Delivery.MovedToTerminalGroupId;
			target.MovedFromTerminalGroupId = entity.Delivery.MovedFromTerminalGroupId;
			target.IsAsap = entity.Delivery.IsAsap;
			target.EstimatedTimeOfArrival = entity.Delivery.EstimatedTimeOfArrival;

			// Both sums are computed from the caller's prices. The result sum also takes the given
			// discounts and taxes into account.
			target.FullSum = Services.Orders.GetFullSum(entity, orderPrices);
			target.ResultSum = Services.Orders.GetResultSum(entity, orderPrices, orderDiscounts, orderTaxes);
			// Discounts are taken from the entity's own discount list, whereas AppliedDiscounts
			// and PaymentDiscounts come from the arguments.
			target.Discounts = entity.Discounts.Items.Select((IDiscountItem item) => this.CreateFrom(item, source))
				.ToList();
			target.AppliedDiscounts = orderDiscounts
				.Select((IAppliedDiscountItem item) => this.CreateFrom(item, source)).ToList();
			target.PaymentDiscounts = orderPaymentDiscounts
				.Select((IAppliedDiscountItem item) => this.CreateFrom(item, source)).ToList();
			target.CustomerIds = entity.CustomerIds;
			target.Guests = entity.Guests.Select(this.CreateFrom).ToList();
			// Each root item receives the same prices, discounts and taxes as the order totals, so
			// item values are derived from the same data.
			target.Items = entity.Items.Select(
					(Brarovo.CashServer.Services.Data.Orders.IRootOrderItem item) => this.CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes))
				.ToList();
			target.RemovedItems = entity.RemovedOrderItems.Select(this.CreateFrom).ToList();
			target.Payments = entity.Payments.Select((IPaymentItem item) => this.CreateFrom(item, source))
				.ToList();
			target.Donations = entity.Donations.Select((IPaymentItem item) => this.CreateFrom(item, source))
				.ToList();
			target.Status = entity.Status.ToApiOrderStatus();
			target.OpenTime = entity.OpenTime;
			target.BillTime = entity.PrechequeTime;
			// For an order without close info, CloseTime is null, and a null cashier is passed on
			// to its overload.
			target.CloseTime = entity.CloseInfo?.CloseTime;
			target.RepeatBillNumber = entity.RepeatBillNumber;
			// The fiscal cheque numbers are copied into a new list, so later changes to the
			// entity's list do not reach the API object.
			target.FiscalChequeNumbers = new List<string>(entity.FiscalChequeNumbers);
			// This is true whenever a fiscal document sign is present, whatever its value.
			target.IsFiscalizedBeforePayment = entity.FiscalDocumentSign != null;
			target.Number = entity.Number;
			target.Tables = entity.Tables.Select(this.CreateFrom).ToList();
			target.Waiter = this.CreateFrom(entity.Waiter);
			target.Cashier = this.CreateFrom(entity.CloseInfo?.Cashier);
			// Guid.Empty stands for "no reserve" and is mapped to null; any other Guid is kept as
			// is.
			target.ReserveId = entity.ReserveId == Guid.Empty ? null : entity.ReserveId;
			target.EInvoiceOrganizationId = entity.EInvoiceOrganizationId == Guid.Empty ?
                null :
				entity.EInvoiceOrganizationId;
			target.IsBanquetOrder = entity.IsBanquetOrder();
			target.IsFastFoodOrder = entity.IsFastFoodOrder();
			target.ProcessedPaymentsSum = entity.ProcessedPaymentsSum();
			target.EstimatedGuestsCount = entity.InitialGuestsAmount;
			target.OrderType = this.CreateFrom(entity.OrderType);
			target.OriginName = entity.OriginName;
			target.PricingTime = entity.PricingTime;
			target.Combos = entity.Combos.Select(this.CreateFrom).ToList();
			target.BraratroCard51Info = this.CreateFrom(entity.BraratroCard51Info);
			target.WasPrepaid = entity.WasPrepaid;
			target.IsTopCookingPriority = entity.IsTopCookingPriority;
			target.CookingPriority = entity.CookingPriority;
			target.PriceCategory = this.CreateFrom(entity.GetPriceCategory());
			target.TabName = entity.TabName;
			target.StornedOrderId = entity.SourceOrderInfo?.OrderId;
			target.LastChangedTerminalId = entity.LastChangedTerminalId;
			target.ExternalNumber = entity.ExternalNumber;
			target.ParentOrderId = entity.ParentOrderId;
			target.GroupOrderId = entity.GroupOrderInfo?.OrderId;
			target.ChequeAdditionalInfo = entity.ChequeAdditionalInfo.ConvertToApi();
			target.VatInvoiceParameters = entity.VatInvoiceParameters.ConvertToApi();
			// A null dictionary stays null. Otherwise the keys are kept and each value is
			// converted to its API form.
			target.DetailedVatInvoiceParameters = entity.DetailedVatInvoiceParameters?
				.ToDictionary((pair => pair.Key), (pair => pair.Value.ConvertToApi()));
			// The revision is the entity's local revision.
			target.Revision = entity.LocalRevision;
			return target;
		}

		/// <summary>
		/// Converts a cooking place type, cached by Id, so workloads and other callers share one
		/// instance per type.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType CreateFrom(Brarovo.CashServer.Services.Data.ICookingPlaceType source)
		{
			if (source == null)
			{
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result))
			{
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType)result;
			}

			var entity = source;
			var target = new Data.Orders.CookingPlaceType(entity.Id);
			cache.Add(target.Id, target);
			target.Name = entity.Name;
			return target;
		}

		/// <summary>
		/// Converts front delivery settings, cached by Id, copying the courier and self-service
		/// durations.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IFrontDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IFrontDeliverySettings source)
		{
			if (source == null)
			{
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result))
			{
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IFrontDeliverySettings)result;
			}

			var entity = source;
			var target = new Data.Orders.FrontDeliverySettings(entity.Id);
			cache.Add(target.Id, target);
			target.CourierDeliveryDuration = entity.CourierDeliveryDuration;
			target.SelfServiceDeliveryDuration = entity.SelfServiceDeliveryDuration;
			return target;
		}

		/// <summary>
		/// Converts terminal workload without caching, so every call returns a new object. Kitchen
		/// and courier entries go through the overloads below, and null entries in either list
		/// become null elements.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source)
		{
			if (source == null)
			{
				return null;
			}

			return new Data.Orders.DeliveryTerminalWorkload()
			{
				KitchenWorkload = source.KitchenWorkload
					.Select(this.CreateFrom)
					.ToList(),
				CourierWorkload = source.CourierWorkload
					.Select(this.CreateFrom)
					.ToList(),
				IsTimePeak = source.IsTimePeak
			};
		}

		/// <summary>
		/// The cooking place type goes through the cached overload, so kitchen entries that
		/// reference the same type share one object.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IKitchenWorkload CreateFrom(Brarovo.CashServer.Services.Data.IKitchenWorkload source)
		{
			if (source == null)
			{
				return null;
			}

			return new Data.Orders.KitchenWorkload
			{
				CookingPlaceType = this.CreateFrom(source.CookingPlaceType),
				KitchenWorkloadInMinutes = source.KitchenWorkloadInMinutes,
				CookCount = source.CookCount
			};
		}

		/// <summary>
		/// The courier is converted by another overload, and the deliveries count is copied
		/// unchanged.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICourierWorkload CreateFrom(Brarovo.CashServer.Services.Data.ICourierWorkload source)
		{
			if (source == null)
			{
				return null;
			}

			return new Data.Orders.CourierWorkload
			{
				Courier = this.CreateFrom(source.Courier),
				DeliveriesCount = source.DeliveriesCount
			};
		}

		/// <summary>
		/// Converts a client price category, cached by Id. The source flag AssignableManually is
		/// exposed as CanApplyManually.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory CreateFrom(Brarovo.CashServer.Services.Data.IClientPriceCategory source)
		{
			if (source == null)
			{
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result))
			{
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory)result;
			}

			var entity = source;
			var target = new Data.Orders.PriceCategory(entity.Id);
			cache.Add(target.Id, target);
			target.Name = entity.Name;
			target.Deleted = entity.Deleted;
			target.Code = entity.Code;
			target.CanApplyManually = entity.AssignableManually;
			return target;
		}
	}
}
