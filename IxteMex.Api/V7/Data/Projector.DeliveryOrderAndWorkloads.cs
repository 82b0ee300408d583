/*
 * Turns cash-server data for delivery orders, delivery settings, terminal workloads, price
 * categories, discount types and cards, allergen groups and kitchen orders into the API V7
 * contract objects, and returns null for null input. Entity-like results go through the
 * Projector's shared cache, keyed by source Id: it is checked first, and a new object is
 * registered before its properties are filled. Nested CreateFrom calls that reach the same Id
 * therefore get the same instance, and a chain that comes back to an object still being filled
 * ends at that partial object. Cooking place types, workloads and allergen groups are plain values
 * and are built anew on every call.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Data
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Data.Deliveries;
	using Brarovo.CashServer.Services.Data.Discounts;
	using IxteMex.Api.Data;
	using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.CashServer.Services.Data.PriceList;
	using IxteMexApiV7::IxteMex.Api.Data.Orders;
	using IxteMexApiV7::IxteMex.Api.Data.Payments;
	using IxteMexApiV7::IxteMex.Api.Data.Security;
	using IxteMex.Api.V7.Extensions;
	using Brarovo.CashServer.Services.Extensions;
	using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
	using Brarovo.CashServer.Services.Data.Kitchen;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Data;
	using Brarovo.CashServer.Services.Data.Payments;
	using Brarovo.Common.Extensions;
	using Brarovo.Common;
	using IxteMexApiV7::IxteMex.Api.Data.Organization;
	using IxteMexApiV7::IxteMex.Api.Data.View;
	using IxteMex.Api.V7.Data.Orders;
	using IDeliveryOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder;
	using ICookingPlaceType = IxteMexApiV7::IxteMex.Api.Data.Orders.ICookingPlaceType;
	using IFrontDeliverySettings = IxteMexApiV7::IxteMex.Api.Data.Orders.IFrontDeliverySettings;
	using IDeliveryTerminalWorkload = IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload;
	using IKitchenWorkload = IxteMexApiV7::IxteMex.Api.Data.Orders.IKitchenWorkload;
	using ICourierWorkload = IxteMexApiV7::IxteMex.Api.Data.Orders.ICourierWorkload;
	using IDiscountCard = IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard;
	using IAllergenGroup = IxteMexApiV7::IxteMex.Api.Data.Orders.IAllergenGroup;
	using IKitchenOrder = IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder;
	using KitchenOrder = IxteMex.Api.V7.Data.Kitchen.KitchenOrder;
	using Brarovo.Localization.Dictionaries.BaseCurrency;
	using Brarovo.CashServer.Services.Localization;
	using Brarovo.DeflatedPriceLists;
	using Entity = IxteMex.Api.Data.Entity;

    internal sealed partial class Projector
	{
        /// <summary>
        /// The customer, prices, discounts and taxes come from the caller rather than from the
        /// entity, and they feed the sums and every projected order item, so they must describe
        /// this same order.
        /// </summary>
        internal IDeliveryOrder CreateFrom(IDeliveryOrderEntity source, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes, ICustomerEntity customer)
        {
            if (source == null)
            {
                return null;
            }

            Entity data;
            // On a cache hit the earlier projection is returned as is, and the prices, discounts,
            // taxes and customer passed to this call are ignored. The hit is cast to
            // IDeliveryOrder, so this Id must not already be cached for an entity of another kind.
            if (this.cache.TryGetValue(source.Id, out data))
            {
                return (IDeliveryOrder)data;
            }
            else
            {
                var item = new DeliveryOrder(source.Id);
                // Registering the order before filling it lets nested projections that come back
                // to this Id receive this instance instead of recursing again.
                this.cache.Add(item.Id, item);
                item.SourceId = source.Delivery.SourceId;
                item.DeliveryId = source.Delivery.Id;
                item.Client = this.CreateFrom(customer);
                item.Courier = this.CreateFrom(source.Delivery.Courier);
                item.ExternalCourierServiceData = this.CreateFrom(source.Delivery.ExternalCourierServiceData);
                item.DeliveryOperator = this.CreateFrom(source.Delivery.DeliveryOperator);
                item.IsCourierSelectedManually = source.Delivery.IsCourierSelectedManually;
                item.DeliveryStatus = source.Delivery.Status.ToApiDeliveryStatus();
                item.CancelCause = this.CreateFrom(source.Delivery.CancelCause);
                item.CancelComment = source.Delivery.CancelComment;
                item.CancelTime = source.Delivery.CancelTime;
                item.Phone = source.Delivery.Phone;
                item.Email = source.Delivery.Email;
                item.ClientName = source.Delivery.CustomerName;
                item.Comment = source.Delivery.Comment;
                item.Address = this.CreateFrom(source.Delivery.Address);
                item.CreateTime = source.Delivery.CreateTime;
                item.ExpectedDeliverTime = source.Delivery.DeliverTime;
                item.ConfirmTime = source.Delivery.ConfirmTime;
                item.CookingFinishTime = source.Delivery.CookingFinishTime;
                item.PrintTime = source.Delivery.PrintTime;
                item.SendTime = source.Delivery.SendTime();
                item.ActualDeliverTime = source.Delivery.ActualTime;
                item.DeliveryCloseTime = source.Delivery.CloseTime;
                item.PredictedCookingCompleteTime = source.Delivery.PredictedCookingCompleteTime;
                item.PredictedDeliveryTime = source.Delivery.PredictedDeliveryTime;
                item.IsPrintedBillActual = source.Delivery.IsPrintedBillActual;
                // A nullable minute count becomes a TimeSpan, for example 45 gives 00:45:00, and
                // no value stays null.
                item.Duration = source.Delivery.DeliveryDurationInMinutes.HasValue ? TimeSpan.FromMinutes(source.Delivery.DeliveryDurationInMinutes.Value) : null;
                // The cafe address comes from the service configuration, not from the delivery, so
                // every projected order carries the same address.
                item.CafeAddress = Services.Config.CorporatedProps.Address;
                item.HasProblem = source.Delivery.HasProblem;
                item.ProblemComment = source.Delivery.ProblemComment;
                item.SplitBetweenPersons = source.Delivery.SplitBetweenPersons;
                item.MarketingSource = this.CreateFrom(source.Delivery.MarketingSource);
                item.Latitude = source.Delivery.Latitude;
                item.Longitude = source.Delivery.Longitude;
                item.IndexInCourierRoute = source.Delivery.IndexInCourierRoute;
                item.IsCustomerAuthorizedInBraratroBiz = source.Delivery.IsCustomerAuthorizedInBraratroBiz;
                item.LastVerifiedDeliveryRestrictionsHash = source.Delivery.LastVerifiedDeliveryRestrictionsHash;
                item.CustomApiData = source.Delivery.CustomApiData;
                // This uses the same conversion as Duration, but from the last default terminal
                // duration, so it can differ from the delivery's own duration.
                item.ExpectedDuration = source.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.HasValue ? TimeSpan.FromMinutes(source.Delivery.LastDefaultTerminalDeliveryDurationInMinutes.Value) : null;
                item.MovedDeliveryId = source.Delivery.MovedToDeliveryId;
                // Both sums are computed by the orders service from the supplied prices. The
                // result sum also takes the applied discounts and taxes, so it can differ from the
                // full sum.
                item.FullSum = Services.Orders.GetFullSum(source, orderPrices);
                item.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts, orderTaxes);
                // Discounts lists the discount items stored on the order, while AppliedDiscounts
                // projects the orderDiscounts argument. The two lists can differ.
                item.Discounts = source.Discounts.Items.Select(discountItem => this.CreateFrom(discountItem)).ToList();
                item.AppliedDiscounts = orderDiscounts.Select(appliedDiscount => this.CreateFrom(appliedDiscount)).ToList();
                item.CustomerIds = source.CustomerIds;
                item.Guests = source.Guests.Select(guest => this.CreateFrom(guest)).ToList();
                // Each item projection receives the whole order and its pricing context, so the
                // per-item amounts use the same prices, discounts and taxes as the order totals
                // above.
                item.Items = source.Items.Select(orderItem => this.CreateFrom(orderItem, source, orderPrices, orderDiscounts, orderTaxes)).ToList();
                item.Payments = source.Payments.Select(payment => this.CreateFrom(payment, source)).ToList();
                item.Donations = source.Donations.Select(donation => this.CreateFrom(donation, source)).ToList();
                item.Status = source.Status.ToApiOrderStatus();
                item.OpenTime = source.OpenTime;
                item.BillTime = source.PrechequeTime;
                // An order without close info has no close time, and no cashier below.
                item.CloseTime = source.CloseInfo != null ? source.CloseInfo.CloseTime : null;
                item.RepeatBillNumber = source.RepeatBillNumber;
                // The cast to int? makes LastOrDefault return null for an empty list instead of 0.
                // For example, [12, 15] gives 15 and an empty list gives null.
                item.FiscalChequeNumber = source.FiscalChequeNumbersInt.Cast<int?>().LastOrDefault();
                item.Number = source.Number;
                item.Tables = source.Tables.Select(table => this.CreateFrom(table)).ToList();
                item.Waiter = this.CreateFrom(source.Waiter);
                // When there is no close info, null is passed on, so the cashier comes from
                // whatever that overload returns for null.
                item.Cashier = this.CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier);
                item.IsBanquetOrder = source.IsBanquetOrder();
                item.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
                item.EstimatedGuestsCount = source.InitialGuestsAmount;
                item.OrderType = this.CreateFrom(source.OrderType);
                item.OriginName = source.OriginName;
                item.PricingTime = source.PricingTime;
                item.Combos = source.Combos.Select(combo => this.CreateFrom(combo)).ToList();
                item.BraratroCard51Info = this.CreateFrom(source.BraratroCard51Info);
                item.WasPrepaid = source.WasPrepaid;
                item.IsTopCookingPriority = source.IsTopCookingPriority;
                item.CookingPriority = source.CookingPriority;
                item.PriceCategory = this.CreateFrom(source.GetPriceCategory());
                item.TabName = source.TabName;
                // The null-conditional access leaves StornedOrderId null when the order has no
                // source-order info.
                item.StornedOrderId = source.SourceOrderInfo?.OrderId;
				item.LastChangedTerminalId = source.LastChangedTerminalId;
				item.Revision = source.SyncRevision;
				return item;
			}
		}

		/// <summary>
		/// Nothing is cached here, so two calls with the same source give two equal but separate
		/// objects.
		/// </summary>
		internal ICookingPlaceType CreateFrom(Brarovo.CashServer.Services.Data.ICookingPlaceType source)
		{
			if (source == null)
			{
				return null;
			}

			return new CookingPlaceType
				   {
						Id = source.Id,
						Name = source.Name
				   };
		}

		/// <summary>
		/// These settings are cached by Id like the orders, so all callers share one projected
		/// instance per settings record.
		/// </summary>
		internal IFrontDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IFrontDeliverySettings source)
		{
			if (source == null)
			{
				return null;
			}

			Entity data;
			if (this.cache.TryGetValue(source.Id, out data))
			{
				return (IFrontDeliverySettings)data;
			}
			else
			{
				var item = new FrontDeliverySettings(source.Id);
				this.cache.Add(item.Id, item);
				item.CourierDeliveryDuration = source.CourierDeliveryDuration;
				item.SelfServiceDeliveryDuration = source.SelfServiceDeliveryDuration;
				return item;
			}
		}

		/// <summary>
		/// Each workload list is projected element by element, so a null element becomes a null
		/// entry. The lists themselves must not be null, because Select throws on a null source.
		/// </summary>
		internal IDeliveryTerminalWorkload CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source)
		{
			if (source == null)
			{
				return null;
			}

			return new DeliveryTerminalWorkload
			{
				KitchenWorkload = source.KitchenWorkload.Select(item => this.CreateFrom(item)).ToList(),
				CourierWorkload = source.CourierWorkload.Select(item => this.CreateFrom(item)).ToList(),
				IsTimePeak = source.IsTimePeak
			};
		}

		/// <summary>
		/// The cooking place type inside goes through the uncached overload, so each kitchen
		/// workload gets its own copy.
		/// </summary>
		internal IKitchenWorkload CreateFrom(Brarovo.CashServer.Services.Data.IKitchenWorkload source)
		{
			if (source == null)
			{
				return null;
			}

			return new KitchenWorkload
			{
				CookingPlaceType = this.CreateFrom(source.CookingPlaceType),
				KitchenWorkloadInMinutes = source.KitchenWorkloadInMinutes,
				CookCount = source.CookCount

			};
		}

		/// <summary>
		/// Only the courier reference and the delivery count are carried over. The courier is
		/// projected by its own overload.
		/// </summary>
		internal ICourierWorkload CreateFrom(Brarovo.CashServer.Services.Data.ICourierWorkload source)
		{
			if (source == null)
			{
				return null;
			}

			return new CourierWorkload
			{
				Courier = this.CreateFrom(source.Courier),
				DeliveriesCount = source.DeliveriesCount
			};
		}

		/// <summary>
		/// The API flag CanApplyManually is taken from the source's AssignableManually.
		/// </summary>
		internal IPriceCategory CreateFrom(Brarovo.CashServer.Services.Data.IClientPriceCategory source)
		{
			if (source == null)
			{
				return null;
			}

			Entity data;
			if (this.cache.TryGetValue(source.Id, out data))
			{
				return (IPriceCategory)data;
			}
			else
			{
				var item = new PriceCategory(source.Id);
				this.cache.Add(item.Id, item);
				item.Name = source.Name;
				item.Deleted = source.Deleted;
				item.Code = source.Code;
				item.CanApplyManually = source.AssignableManually;
				return item;
			}
		}

		/// <summary>
		/// The cached discount type is shared by every discount card and applied discount that
		/// refers to the same Id.
		/// </summary>
		internal IDiscountType CreateFrom(IBaseDiscountType source)
		{
			if (source == null)
			{
				return null;
			}

			Entity data;
			if (this.cache.TryGetValue(source.Id, out data))
			{
				return (IDiscountType)data;
			}
			else
			{
				var item = new DiscountType(source.Id);
				this.cache.Add(item.Id, item);
				item.Name = source.Name;
				item.Deleted = source.Deleted;
				item.IsActive = source.IsActive;
				item.IsAutomatic = source.IsAutomatic;
				item.CanApplyManually = source.IsManual;
				// Card-number application needs both flags. If IsCard is false, the result is
				// false whatever CanApplyByCardNumber says.
				item.CanApplyByCardNumber = source.IsCard && source.CanApplyByCardNumber;
				// These three capabilities are derived by extension methods on the source rather
				// than read as stored fields.
				item.DiscountByFlexibleSum = source.DiscountByFlexibleSum();
				item.CanApplyByDiscountCard = source.CanApplyByDiscountCard();
				item.CanApplySelectively = source.CanApplySelectively();
				return item;
			}
		}

		/// <summary>
		/// Cards are cached by Id. Their discount type and price category go through the cached
		/// overloads, so cards that share a type or category share those instances.
		/// </summary>
		internal IDiscountCard CreateFrom(Brarovo.CashServer.Services.Data.IDiscountCard source)
		{
			if (source == null)
			{
				return null;
			}

			Entity data;
			if (this.cache.TryGetValue(source.Id, out data))
			{
				return (IDiscountCard)data;
			}
			else
			{
				var item = new DiscountCard(source.Id);
				this.cache.Add(item.Id, item);
				item.OwnerName = source.OwnerName;
				item.DiscountType = this.CreateFrom(source.Type);
				item.PriceCategory = this.CreateFrom(source.PriceCategory);
				// The source's Card value is exposed as CardNumber.
				item.CardNumber = source.Card;
				return item;
			}
		}

		/// <summary>
		/// Allergen groups are built fresh on each call, with no cache and no Id.
		/// </summary>
		internal IAllergenGroup CreateFrom(Brarovo.CashServer.Services.Data.IAllergenGroup source)
		{
			if (source == null)
			{
				return null;
			}

			return new AllergenGroup()
				   {
					   Code = source.Code,
					   Name = source.Name
				   };
		}

		/// <summary>
		/// Kitchen orders share the cache with the other entities and are registered before their
		/// cooking items are projected.
		/// </summary>
		internal IKitchenOrder CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder source)
		{
			if (source == null)
			{
				return null;
			}

			Entity data;
			if (this.cache.TryGetValue(source.Id, out data))
			{
				return (IKitchenOrder)data;
			}
			else
			{
				KitchenOrder item = new KitchenOrder(source.Id);
				this.cache.Add(item.Id, item);
				item.Number = source.Number;
				item.Table = this.CreateFrom(source.Table);
				item.Waiter = this.CreateFrom(source.Waiter);
				item.Items = source.Items.Select(cookingItem => this.CreateFrom(cookingItem)).ToList();
				// BaseOrderId is copied as a plain Id and is not projected, so building a kitchen
				// order never triggers a projection of its base order.
				item.BaseOrderId = source.BaseOrderId;
				item.OrderType = this.CreateFrom(source.OrderType);
				item.IsTopCookingPriority = source.IsTopCookingPriority;
				item.CookingPriority = source.CookingPriority;
				return item;
			}
		}
	}
}
