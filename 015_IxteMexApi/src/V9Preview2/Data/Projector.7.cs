/*
 * Turns cash-server entities for delivery orders, discounts, price categories, workloads and
 * allergen groups into the V9Preview2 API objects, through overloads of CreateFrom that the
 * compiler picks by the static type of the argument. Any null input gives a null result. Most
 * overloads first check the shared cache by entity Id and return the instance already stored
 * there. Otherwise they register the new object in the cache before filling its properties, so
 * later lookups in the same projection get that same instance. Workload and allergen objects are
 * not cached, so each call builds a new instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Guests;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reservation;
using Brarovo.CashServer.Services.Data.Taxes;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Extensions;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.V9Preview2.Extensions;

namespace IxteMex.Api.V9Preview2.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// Builds the API delivery order from the order entity, its Delivery part and the customer.
		/// Prices and both discount collections are supplied by the caller, not read from the
		/// entity, and are passed on to the sum calculations and the item projection.
		/// </summary>
		internal Api.Data.Orders.IDeliveryOrder CreateFrom(IDeliveryOrderEntity source, IOrderPrices orderPrices,
			IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts,
			IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderPaymentDiscounts, ICustomerEntity customer)
		{
			if (source == null)
				return null;
			// A cache hit returns the stored object cast to the delivery order interface. This
			// assumes no object of another type was cached under the same Id, because such an
			// entry would make the cast throw InvalidCastException.
			if (cache.TryGetValue(source.Id, out var entity))
				return (Api.Data.Orders.IDeliveryOrder) entity;
			var target = new Api.V9Preview2.Data.Orders.DeliveryOrder(source.Id);
			// The target is cached before any property is set. If a nested projection reaches this
			// order's Id again, it gets this partly built object rather than starting a second
			// one.
			cache.Add(target.Id, target);

			target.SourceId = source.Delivery.SourceId;
			// DeliveryId comes from the Delivery part, while the object's own Id is the order
			// entity's Id, so the two values can differ.
			target.DeliveryId = source.Delivery.Id;
			target.Client = CreateFrom(customer);
			target.Courier = CreateFrom(source.Delivery.Courier);
			target.ExternalCourierServiceData = CreateFrom(source.Delivery.ExternalCourierServiceData);
			target.DeliveryOperator = CreateFrom(source.Delivery.DeliveryOperator);
			target.IsCourierSelectedManually = source.Delivery.IsCourierSelectedManually;
			target.DeliveryStatus = source.Delivery.Status.ToApiDeliveryStatus();
			target.CancelCause = CreateFrom(source.Delivery.CancelCause);
			target.CancelComment = source.Delivery.CancelComment;
			target.CancelTime = source.Delivery.CancelTime;
			target.Phone = source.Delivery.Phone;
			target.Email = source.Delivery.Email;
			target.ClientName = source.Delivery.CustomerName;
			target.Comment = source.Delivery.Comment;
			target.Address = CreateFrom(source.Delivery.Address);
			target.CreateTime = source.Delivery.CreateTime;
			target.ExpectedDeliverTime = source.Delivery.DeliverTime;
			target.ConfirmTime = source.Delivery.ConfirmTime;
			target.CookingFinishTime = source.Delivery.CookingFinishTime;
			target.PrintTime = source.Delivery.PrintTime;
			target.SendTime = source.Delivery.SendTime();
			target.ActualDeliverTime = source.Delivery.ActualTime;
			target.DeliveryCloseTime = source.Delivery.CloseTime;
			// Converts whole minutes to a TimeSpan, for example 45 becomes 00:45:00. When the
			// minutes value is null, Duration stays an empty TimeSpan?.
			target.Duration = source.Delivery.DeliveryDurationInMinutes.HasValue
				? TimeSpan.FromMinutes((double) source.Delivery.DeliveryDurationInMinutes.Value)
				: new TimeSpan?();
			target.FixedRestrictions = source.Delivery.FixedRestrictions;
			target.PredictedCookingCompleteTime = source.Delivery.PredictedCookingCompleteTime;
			target.PredictedDeliveryTime = source.Delivery.PredictedDeliveryTime;
			// The cafe address is read from the corporate config, not from the order, so every
			// order projected here gets the same value.
			target.CafeAddress = Services.Config.CorporatedProps.Address;
			target.HasProblem = source.Delivery.HasProblem;
			target.ProblemComment = source.Delivery.ProblemComment;
			target.SplitBetweenPersons = source.Delivery.SplitBetweenPersons;
			target.IsPrintedBillActual = source.Delivery.IsPrintedBillActual;
			target.MarketingSource = CreateFrom(source.Delivery.MarketingSource);
			target.Latitude = source.Delivery.Latitude;
			target.Longitude = source.Delivery.Longitude;
			target.Zone = source.Delivery.Zone;
			target.IndexInCourierRoute = source.Delivery.IndexInCourierRoute;
			target.IsCustomerAuthorizedInBraratroBiz = source.Delivery.IsCustomerAuthorizedInBraratroBiz;
			target.LastVerifiedDeliveryRestrictionsHash = source.Delivery.LastVerifiedDeliveryRestrictionsHash;
			target.CustomApiData = source.Delivery.CustomApiData;
			// Uses the same conversion as Duration, but its source is the last default terminal
			// duration in minutes.
			target.ExpectedDuration = source.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.HasValue
				? TimeSpan.FromMinutes(source.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value)
				: new TimeSpan?();
			target.MovedToDeliveryId = source.Delivery.MovedToDeliveryId;
			target.MovedFromDeliveryId = source.Delivery.MovedFromDeliveryId;
			target.MovedToTerminalGroupId = source.Delivery.MovedToTerminalGroupId;
			target.MovedFromTerminalGroupId = source.Delivery.MovedFromTerminalGroupId;

			// Both sums are computed by the orders service from the supplied prices. Only the
			// result sum also takes the order discounts into account.
			target.FullSum = Services.Orders.GetFullSum(source, orderPrices);
			target.ResultSum = Services.Orders.GetResultSum(source, orderDiscounts, orderPrices);

			// Discounts come from the entity's own discount items. AppliedDiscounts and
			// PaymentDiscounts come from the caller's collections instead, so each of the three
			// lists can hold different entries.
			target.Discounts = source.Discounts.Items
				.Select(item => CreateFrom(item, source)).ToList();
			target.AppliedDiscounts = orderDiscounts.Select(item => CreateFrom(item, source)).ToList();
			target.PaymentDiscounts = orderPaymentDiscounts.Select(item => CreateFrom(item, source)).ToList();
			target.CustomerIds = source.CustomerIds;
			target.Guests = source.Guests.Select(
				item => CreateFrom(item)).ToList();
			// Items get the prices and order discounts as well, so per-item values are worked out
			// from the same inputs as the order sums above.
			target.Items = source.Items
				.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts)).ToList();
			// ToList runs every projection now, while this order is already in the cache, rather
			// than deferring it until the list is read.
			target.RemovedItems = source.RemovedOrderItems
				.Select(item => CreateFrom(item)).ToList();
			target.Payments = source.Payments
				.Select(item => CreateFrom(item, source)).ToList();
			target.Donations = source.Donations
				.Select(item => CreateFrom(item, source)).ToList();

			target.Status = source.Status.ToApiOrderStatus();
			target.OpenTime = source.OpenTime;
			target.BillTime = source.PrechequeTime;

			// CloseTime, and the Cashier below, stay null while the order has no CloseInfo.
			target.CloseTime = source.CloseInfo?.CloseTime;
			target.RepeatBillNumber = source.RepeatBillNumber;
			target.FiscalChequeNumbers = source.FiscalChequeNumbers.ToList();
			target.Number = source.Number;
			target.Tables = source.Tables.Select(item => CreateFrom(item)).ToList();
			target.Waiter = CreateFrom(source.Waiter);
			target.Cashier = CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier);
			target.Reserve = CreateFrom(source.TryGetReserve());
			target.IsBanquetOrder = source.IsBanquetOrder();
			target.IsFastFoodOrder = source.IsFastFoodOrder();
			target.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
			target.EstimatedGuestsCount = source.InitialGuestsAmount;
			target.OrderType = CreateFrom(source.OrderType);

			target.OriginName = source.OriginName;
			target.PricingTime = source.PricingTime;
			target.Combos = source.Combos.Select(item => CreateFrom(item)).ToList();
			target.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
			target.WasPrepaid = source.WasPrepaid;
			target.IsTopCookingPriority = source.IsTopCookingPriority;
			target.CookingPriority = source.CookingPriority;
			target.PriceCategory = CreateFrom(source.GetPriceCategory());
			target.TabName = source.TabName;
			// StornedOrderId and GroupOrderId are null when the matching info object is absent.
			target.StornedOrderId = source.SourceOrderInfo?.OrderId;
			target.LastChangedTerminalId = source.LastChangedTerminalId;
			target.ExternalNumber = source.ExternalNumber;
			target.ParentOrderId = source.ParentOrderId;
			target.GroupOrderId = source.GroupOrderInfo?.OrderId;
			target.ChequeAdditionalInfo = source.ChequeAdditionalInfo.ConvertToApi();

			// Revision copies the entity's SyncRevision, so the API object carries the sync state
			// it was built from.
			target.Revision = source.SyncRevision;
			return target;
		}

		/// <summary>
		/// Caches cooking place types by Id, so every kitchen workload that points to the same
		/// place gets one shared object.
		/// </summary>
		internal Api.Data.Orders.ICookingPlaceType CreateFrom(Brarovo.CashServer.Services.Data.ICookingPlaceType source)
		{
			if (source == null)
				return null;
			if (cache.TryGetValue(source.Id, out var entity))
				return (Api.Data.Orders.ICookingPlaceType) entity;
			var target = new Api.V9Preview2.Data.Orders.CookingPlaceType(source.Id);
			cache.Add(target.Id, target);

			target.Name = source.Name;
			return target;
		}

		/// <summary>
		/// Copies only the courier and self-service delivery durations into an object cached by the
		/// settings' Id.
		/// </summary>
		internal Api.Data.Orders.IFrontDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IFrontDeliverySettings source)
		{
			if (source == null)
				return null;
			if (cache.TryGetValue(source.Id, out var entity))
				return (Api.Data.Orders.IFrontDeliverySettings) entity;
			var target = new Api.V9Preview2.Data.Orders.FrontDeliverySettings(source.Id);
			cache.Add(target.Id, target);

			target.CourierDeliveryDuration = source.CourierDeliveryDuration;
			target.SelfServiceDeliveryDuration = source.SelfServiceDeliveryDuration;
			return target;
		}

		/// <summary>
		/// Not cached, so each call returns a new object. The kitchen and courier lists are built
		/// eagerly with one element per source element.
		/// </summary>
		internal Api.Data.Orders.IDeliveryTerminalWorkload CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source)
		{
			if (source == null)
				return null;
			var target = new Api.V9Preview2.Data.Orders.DeliveryTerminalWorkload();

			target.KitchenWorkload = source.KitchenWorkload
				.Select(item => CreateFrom(item)).ToList();
			target.CourierWorkload = source.CourierWorkload
				.Select(item => CreateFrom(item)).ToList();
			target.IsTimePeak = source.IsTimePeak;
			return target;
		}

		internal Api.Data.Orders.IKitchenWorkload CreateFrom(Brarovo.CashServer.Services.Data.IKitchenWorkload source)
		{
			if (source == null)
				return null;
			var target = new Api.V9Preview2.Data.Orders.KitchenWorkload();

			// Goes through the cached cooking place overload, so workloads with the same place
			// type share one instance.
			target.CookingPlaceType = CreateFrom(source.CookingPlaceType);
			target.KitchenWorkloadInMinutes = source.KitchenWorkloadInMinutes;
			target.CookCount = source.CookCount;
			return target;
		}

		/// <summary>
		/// Builds a new, uncached object on every call. It keeps the courier and that courier's
		/// count of deliveries.
		/// </summary>
		internal Api.Data.Orders.ICourierWorkload CreateFrom(Brarovo.CashServer.Services.Data.ICourierWorkload source)
		{
			if (source == null)
				return null;
			var target = new Api.V9Preview2.Data.Orders.CourierWorkload();

			target.Courier = CreateFrom(source.Courier);
			target.DeliveriesCount = source.DeliveriesCount;
			return target;
		}

		/// <summary>
		/// Maps a client price category to the API price category, cached by Id. It is also reached
		/// from discount cards and from the order's price category.
		/// </summary>
		internal Api.Data.Orders.IPriceCategory CreateFrom(Brarovo.CashServer.Services.Data.IClientPriceCategory source)
		{
			if (source == null)
				return null;
			if (cache.TryGetValue(source.Id, out var entity))
				return (Api.Data.Orders.IPriceCategory) entity;
			var target = new Api.V9Preview2.Data.Orders.PriceCategory(source.Id);
			cache.Add(target.Id, target);

			target.Name = source.Name;
			target.Deleted = source.Deleted;
			target.Code = source.Code;
			// CanApplyManually is taken from AssignableManually, one of several places here where
			// the API name differs from the source name.
			target.CanApplyManually = source.AssignableManually;
			return target;
		}

		/// <summary>
		/// Maps the base discount type, cached by Id. Several flags come from extension methods on
		/// the type rather than from stored properties.
		/// </summary>
		internal Api.Data.Orders.IDiscountType CreateFrom(Brarovo.CashServer.Services.Data.IBaseDiscountType source)
		{
			if (source == null)
				return null;
			if (cache.TryGetValue(source.Id, out var entity))
				return (Api.Data.Orders.IDiscountType) entity;
			var target = new Api.V9Preview2.Data.Orders.DiscountType(source.Id);
			cache.Add(target.Id, target);

			target.Name = source.Name;
			target.Deleted = source.Deleted;
			target.IsActive = source.IsActive;
			target.IsAutomatic = source.IsAutomatic;
			target.CanApplyManually = source.IsManual;
			// Both conditions must hold: a type with CanApplyByCardNumber set but IsCard false
			// still gives false.
			target.CanApplyByCardNumber = source.IsCard && source.CanApplyByCardNumber;
			target.DiscountByFlexibleSum = source.DiscountByFlexibleSum();
			target.CanApplyByDiscountCard = source.CanApplyByDiscountCard();
			target.CanApplySelectively = source.CanApplySelectively();
			target.IsCardLoyalty = source.IsBraratroCard51();
			return target;
		}

		/// <summary>
		/// Projects a discount card with its owner, number, discount type and price category,
		/// cached by the card's Id.
		/// </summary>
		internal Api.Data.Orders.IDiscountCard CreateFrom(Brarovo.CashServer.Services.Data.IDiscountCard source)
		{
			if (source == null)
				return null;
			if (cache.TryGetValue(source.Id, out var entity))
				return (Api.Data.Orders.IDiscountCard) entity;
			var target = new Api.V9Preview2.Data.Orders.DiscountCard(source.Id);
			cache.Add(target.Id, target);

			target.OwnerName = source.OwnerName;
			// The cast to the base discount type interface selects the cached discount type
			// overload, so cards of the same type share one DiscountType object.
			target.DiscountType = CreateFrom((Brarovo.CashServer.Services.Data.IBaseDiscountType) source.Type);
			target.PriceCategory = CreateFrom(source.PriceCategory);
			target.CardNumber = source.Card;
			return target;
		}

		/// <summary>
		/// Copies only Code and Name. There is no cache lookup, so the same group passed twice
		/// gives two separate objects.
		/// </summary>
		internal Api.Data.Orders.IAllergenGroup CreateFrom(Brarovo.CashServer.Services.Data.IAllergenGroup source)
		{
			if (source == null)
				return null;
			var target = new Api.V9Preview2.Data.Orders.AllergenGroup()
			{
				Code = source.Code,
				Name = source.Name
			};

			return target;
		}

    }
}
