/*
 * Maps cash-server entities for delivery orders, terminal delivery settings, workloads, price
 * categories, discount types, discount cards and kitchen orders into the V6 API objects. Each
 * cached overload first checks a cache keyed by the entity Id and returns the stored object on a
 * hit. On a miss it registers the new target before filling its properties, then fills nested
 * references through other CreateFrom overloads. Cooking place types and the workload overloads
 * skip the cache and build a fresh object on every call. Every overload returns null for a null
 * source, so optional references map to null.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
#region

using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Clients;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Data.Organization;
using IxteMex.Api.V6.Data.Organization.Sections;
using IxteMex.Api.V6.Extensions;
using CookingPlaceType = IxteMex.Api.V6.Data.Orders.CookingPlaceType;
using CourierWorkload = IxteMex.Api.V6.Data.Orders.CourierWorkload;
using DeliveryTerminalWorkload = IxteMex.Api.V6.Data.Orders.DeliveryTerminalWorkload;
using DiscountCard = IxteMex.Api.V6.Data.Orders.DiscountCard;
using DiscountType = IxteMex.Api.V6.Data.Orders.DiscountType;
using KitchenOrder = IxteMex.Api.V6.Data.Kitchen.KitchenOrder;
using KitchenWorkload = IxteMex.Api.V6.Data.Orders.KitchenWorkload;
using PriceCategory = IxteMex.Api.V6.Data.Orders.PriceCategory;
using TerminalDeliveryDuration = IxteMex.Api.V6.Data.Orders.TerminalDeliveryDuration;
using ICookingPlaceType = IxteMexApiV6::IxteMex.Api.Data.Orders.ICookingPlaceType;
using ICourierWorkload = IxteMexApiV6::IxteMex.Api.Data.Orders.ICourierWorkload;
using IDeliveryOrder = IxteMexApiV6::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IDeliveryTerminalWorkload = IxteMexApiV6::IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload;
using IDiscountCard = IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountCard;
using IDiscountType = IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountType;
using IKitchenOrder = IxteMexApiV6::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IKitchenOrderCookingItem = IxteMexApiV6::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem;
using IKitchenWorkload = IxteMexApiV6::IxteMex.Api.Data.Orders.IKitchenWorkload;
using IPriceCategory = IxteMexApiV6::IxteMex.Api.Data.Orders.IPriceCategory;
using ITable = IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.ITable;
using ITerminalDeliveryDuration = IxteMexApiV6::IxteMex.Api.Data.Orders.ITerminalDeliveryDuration;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

#endregion

namespace IxteMex.Api.V6.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// Builds the API delivery order from the order entity, its delivery, the computed prices
		/// and the order-level discounts. The prices and discounts are passed on to the item
		/// mapping and the result-sum calculation so both use the same pricing.
		/// </summary>
		internal IDeliveryOrder CreateFrom(IDeliveryOrderEntity source, IOrderPrices orderPrices, IAppliedDiscountItem[] orderDiscounts)
		{
			if (source == null)
				return null;

			// The direct cast throws if the object cached under this Id is of another type.
			if (cache.TryGetValue(source.Id, out var value))
				return (IDeliveryOrder) value;

			var target = new Api.V6.Data.Orders.DeliveryOrder(source.Id);

			// The target is cached before any property is set, so a nested CreateFrom that reaches
			// this same Id gets this instance back instead of recursing again.
			cache.Add(target.Id, target);

			target.SourceId = source.Delivery.SourceId;
			target.DeliveryId = source.Delivery.Id;
			target.Client = CreateFrom(source.Delivery.GetNotNullCustomer());
			target.Courier = CreateFrom(source.Delivery.Courier);
			target.DeliveryOperator = CreateFrom(source.Delivery.DeliveryOperator);
			target.IsCourierSelectedManually = source.Delivery.IsCourierSelectedManually;
			target.DeliveryStatus = source.Delivery.Status.ToApiDeliveryStatus();
			target.CancelCause = CreateFrom(source.Delivery.CancelCause);
			target.CancelComment = source.Delivery.CancelComment;
			target.CancelTime = source.Delivery.CancelTime;
			target.Phone = source.Delivery.Phone;
			target.Email = source.Delivery.Email;
			target.Comment = source.Delivery.Comment;
			target.Address = CreateFrom(source.Delivery.Address);
			target.CreateTime = source.Delivery.CreateTime;
			target.ExpectedDeliverTime = source.Delivery.DeliverTime;
			target.ConfirmTime = source.Delivery.ConfirmTime;
			target.CookingFinishTime = source.Delivery.CookingFinishTime;
			target.PrintTime = source.Delivery.PrintTime;

			// SendTime is computed by an extension method on the delivery rather than read as a
			// stored field.
			target.SendTime = source.Delivery.SendTime();
			target.ActualDeliverTime = source.Delivery.ActualTime;
			target.CloseTime = source.Delivery.CloseTime;
			target.PredictedCookingCompleteTime = source.Delivery.PredictedCookingCompleteTime;
			target.PredictedDeliveryTime = source.Delivery.PredictedDeliveryTime;
			target.IsPrintedBillActual = source.Delivery.IsPrintedBillActual;
			// A stored duration of null stays null; otherwise the whole minutes become a TimeSpan,
			// so 45 gives 00:45:00.
			target.Duration = source.Delivery.DeliveryDurationInMinutes == null
				? null
                : TimeSpan.FromMinutes(source.Delivery.DeliveryDurationInMinutes.Value);
			target.HasProblem = source.Delivery.HasProblem;
			target.ProblemComment = source.Delivery.ProblemComment;
			target.SplitBetweenPersons = source.Delivery.SplitBetweenPersons;
			target.MarketingSource = CreateFrom(source.Delivery.MarketingSource);
			target.Latitude = source.Delivery.Latitude;
			target.Longitude = source.Delivery.Longitude;
			target.IndexInCourierRoute = source.Delivery.IndexInCourierRoute;
			// This flag is set to a fixed false rather than read from the delivery.
			target.IsCustomerAuthorizedInBraratroNet = false;
			target.IsCustomerAuthorizedInBraratroBiz = source.Delivery.IsCustomerAuthorizedInBraratroBiz;
			target.LastVerifiedDeliveryRestrictionsHash = source.Delivery.LastVerifiedDeliveryRestrictionsHash;
			target.CustomApiData = source.Delivery.CustomApiData;
			target.LastDefaultTerminalDeliveryDurationInMinutes = source.Delivery.LastDefaultTerminalDeliveryDurationInMinutes;

			// The full sum is the undiscounted cost of every item plus its included children, each
			// looked up in orderPrices. For example, a dish costing 300 with a modifier costing 50
			// adds 350.
			target.FullSum = source.Items.WithIncludedChildren()
				.Sum(entry => orderPrices[entry].Cost);

			// The result sum is delegated to the orders service, which also takes the order-level
			// discounts into account.
			target.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts);
			target.Discounts = source.Discounts.Items
				.Select(item => CreateFrom(item)).ToList();
			target.CustomerIds = source.CustomerIds;
			target.Guests = source.Guests
				.Select(item => CreateFrom(item)).ToList();
			// Items get the order, prices and discounts so each item can be priced in the context
			// of the whole order.
			target.Items = source.Items
				.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts)).ToList();

			target.Payments = source.Payments
				.Select(item => CreateFrom(item, source)).ToList();
			target.Donations = source.Donations
				.Select(item => CreateFrom(item, source)).ToList();
			target.Status = source.Status.ToApiOrderStatus();
			target.OpenTime = source.OpenTime;
			target.BillTime = source.PrechequeTime;
			// Casting to int? makes LastOrDefault return null for an order with no fiscal cheques
			// instead of 0. Numbers [12, 15] give 15.
			target.FiscalChequeNumber =
				source.FiscalChequeNumbers.Cast<int?>().LastOrDefault<int?>();

			target.Number = source.Number;
			target.Tables = source.Tables
				.Select(item => this.CreateFrom(item)).ToList();

			target.Waiter = CreateFrom(source.Waiter);
			// The null-conditional passes null when the order has no close info yet, for example
			// while it is still open.
			target.Cashier = CreateFrom(source.CloseInfo?.Cashier);

			target.IsBanquetOrder = source.IsBanquetOrder();
			target.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
			target.EstimatedGuestsCount = source.InitialGuestsAmount;
			target.OrderType = CreateFrom(source.OrderType);
			target.OriginName = source.OriginName;
			target.PricingTime = source.PricingTime;
			target.Combos = source.Combos
				.Select(item => CreateFrom(item)).ToList();
			target.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
			target.WasPrepaid = source.WasPrepaid;
			target.IsTopCookingPriority = source.IsTopCookingPriority;
			target.CookingPriority = source.CookingPriority;
			// The price category is taken from the order through GetPriceCategory and goes through
			// the cached price-category overload.
			target.PriceCategory = CreateFrom(source.GetPriceCategory());
			target.Revision = source.SyncRevision;
			return target;
		}

		/// <summary>
		/// Builds a new object on every call without using the cache, so two calls with the same
		/// source give two distinct objects.
		/// </summary>
		internal ICookingPlaceType CreateFrom(Brarovo.CashServer.Services.Data.ICookingPlaceType source)
		{
			if (source == null)
				return null;

			return new Api.V6.Data.Orders.CookingPlaceType
			{
				Id = source.Id,
				Name = source.Name
			};
		}

		/// <summary>
		/// Converts the terminal's delivery settings into durations in whole minutes, cached by the
		/// settings Id.
		/// </summary>
		internal ITerminalDeliveryDuration CreateFrom(IFrontDeliverySettings source)
		{
			if (source == null)
				return null;

			if (cache.TryGetValue(source.Id, out var value))
				return (ITerminalDeliveryDuration) value;

			var target = new TerminalDeliveryDuration(source.Id);

			cache.Add(target.Id, target);

			// TotalMinutes is a double, and the cast to long truncates toward zero, so 90.5
			// minutes becomes 90. A missing duration stays null.
			target.CourierDeliveryTime =
				(long?) source.CourierDeliveryDuration?.TotalMinutes;
			target.SelfServiceDeliveryTime =
				(long?) source.SelfServiceDeliveryDuration?.TotalMinutes;

			return target;
		}

		/// <summary>
		/// Not cached. Both lists are copied eagerly with ToList, so the result does not change if
		/// the source collections change later.
		/// </summary>
		internal IDeliveryTerminalWorkload CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source)
		{
			if (source == null)
				return null;

			return new DeliveryTerminalWorkload
			{
				KitchenWorkload = source.KitchenWorkload
					.Select(item => CreateFrom(item)).ToList(),
				CourierWorkload = source.CourierWorkload
					.Select(item => CreateFrom(item)).ToList(),
				IsTimePeak = source.IsTimePeak
			};
		}

		/// <summary>
		/// Each entry pairs a cooking place type with its workload in minutes and its number of
		/// cooks. The type goes through the uncached overload.
		/// </summary>
		internal IKitchenWorkload CreateFrom(Brarovo.CashServer.Services.Data.IKitchenWorkload source)
		{
			if (source == null)
				return null;

			return new KitchenWorkload
			{
				CookingPlaceType = CreateFrom(source.CookingPlaceType),
				KitchenWorkloadInMinutes = source.KitchenWorkloadInMinutes,
				CookCount = source.CookCount
			};
		}

		/// <summary>
		/// Pairs a courier, mapped through the courier overload, with the number of deliveries
		/// assigned to that courier.
		/// </summary>
		internal ICourierWorkload CreateFrom(Brarovo.CashServer.Services.Data.ICourierWorkload source)
		{
			if (source == null)
				return null;

			return new CourierWorkload
			{
				Courier = CreateFrom(source.Courier),
				DeliveriesCount = source.DeliveriesCount
			};
		}

		/// <summary>
		/// Price categories are cached by Id, so a category reached from both an order and a
		/// discount card maps to the same instance.
		/// </summary>
		internal IPriceCategory CreateFrom(IClientPriceCategory source)
		{
			if (source == null)
				return null;

			if (cache.TryGetValue(source.Id, out var value))
				return (IPriceCategory) value;

			var target = new PriceCategory(source.Id);

			cache.Add(target.Id, target);

			target.Name = source.Name;
			target.Deleted = source.Deleted;
			target.Code = source.Code;
			// The source's AssignableManually flag is exposed under the API name CanApplyManually.
			target.CanApplyManually = source.AssignableManually;
			return target;
		}

		/// <summary>
		/// Discount types are cached by Id. The last three flags come from extension methods on the
		/// source, not from stored fields.
		/// </summary>
		internal IDiscountType CreateFrom(IBaseDiscountType source)
		{
			if (source == null)
				return null;

			if (cache.TryGetValue(source.Id, out var value))
				return (IDiscountType) value;

			var target = new DiscountType(source.Id);

			cache.Add(target.Id, target);

			target.Name = source.Name;
			target.Deleted = source.Deleted;
			target.IsActive = source.IsActive;
			target.IsAutomatic = source.IsAutomatic;
			target.CanApplyManually = source.IsManual;
			// Applying by card number is allowed only when the type is a card discount and also
			// permits entry by number. If either is false, the result is false.
			target.CanApplyByCardNumber = source.IsCard && source.CanApplyByCardNumber;
			target.DiscountByFlexibleSum = source.DiscountByFlexibleSum();
			target.CanApplyByDiscountCard = source.CanApplyByDiscountCard();
			target.CanApplySelectively = source.CanApplySelectively();
			return target;
		}

		/// <summary>
		/// The card's type and price category are mapped through their own cached overloads, so
		/// cards that share a type also share one type object.
		/// </summary>
		internal IDiscountCard CreateFrom(Brarovo.CashServer.Services.Data.IDiscountCard source)
		{
			if (source == null)
				return null;

			if (cache.TryGetValue(source.Id, out var value))
				return (IDiscountCard) value;

			var target = new DiscountCard(source.Id);

			cache.Add(target.Id, target);

			target.OwnerName = source.OwnerName;
			target.DiscountType = CreateFrom(source.Type);
			target.PriceCategory = CreateFrom(source.PriceCategory);
			target.CardNumber = source.Card;
			return target;
		}

		/// <summary>
		/// Kitchen orders are cached by Id like delivery orders, and nested table, waiter, item and
		/// order-type references are mapped through other overloads.
		/// </summary>
		internal IKitchenOrder CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder source)
		{
			if (source == null)
				return null;

			if (cache.TryGetValue(source.Id, out var value))
				return (IKitchenOrder) value;

			var target = new KitchenOrder(source.Id);

			// Registering the order before its items are mapped lets an item that refers back to
			// this order resolve to this same instance.
			cache.Add(target.Id, target);

			target.Number = source.Number;
			target.Table = CreateFrom(source.Table);
			target.Waiter = CreateFrom(source.Waiter);
			target.Items = source.Items
				.Select(item => CreateFrom(item)).ToList();
			target.BaseOrderId = source.BaseOrderId;
			target.OrderType = CreateFrom(source.OrderType);
			target.IsTopCookingPriority = source.IsTopCookingPriority;
			target.CookingPriority = source.CookingPriority;
			return target;
		}
	}
}
