using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10.Extensions;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V10.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// Maps a time-billed service line of an order into its API form. Prices, discounts and
		/// taxes are read from the precomputed per-order collections rather than recalculated here.
		/// A null source gives null, and an Id already projected by this projector gives back the
		/// same instance.
		/// </summary>
		internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
		{
			if (source == null)
				return null;

			Entity cachedEntity;
			// The cache is shared by every cached CreateFrom overload and is keyed only by Id. If
			// an entity of another type was stored under the same Id, the cast below throws
			// InvalidCastException.
			if (cache.TryGetValue(source.Id, out cachedEntity))
				return (IOrderServiceItem)cachedEntity;

			var orderServiceItem = source;
			OrderServiceItem current = new OrderServiceItem(orderServiceItem.Id);
            // The item is registered before its properties are filled. Any nested CreateFrom call
            // that reaches this same Id therefore gets this partly built object back instead of
            // building it again.
            this.cache.Add(current.Id, current);
            
            current.Service = CreateFrom(orderServiceItem.Dish);
            current.ServiceCustomName = orderServiceItem.DishCustomName;
            // Price and Cost come from different calculations: Price is the per-duration-step
            // price, Cost is computed together with the item's children. RemainingLimitCost is the
            // cost stored in orderPrices for this item alone.
            current.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
            current.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
            current.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
            // The service item uses the root-item result sum over the whole order, its discounts
            // and taxes. Components and modifiers use CalculateOrderItemResultSum instead.
            current.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            // The null-conditional operators make each tax field null when the item's tax entry
            // has no category, VAT sum or local taxes. LocalTaxes is then null, not an empty list.
            current.TaxPercent = orderTaxes[orderServiceItem].TaxCategory?.VatPercent;
            current.VatSum = orderTaxes[orderServiceItem].VatSum?.Total;
            current.LocalTaxes = orderTaxes[orderServiceItem].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
            current.TimeLimit = orderServiceItem.TimeLimit;
            current.IsStarted = orderServiceItem.IsStarted();
            current.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
            // Each rate schedule entry becomes a period through the overload below, which reads
            // the same orderPrices lookup.
            current.Periods = orderServiceItem.RateScheduleEntries.Select(item => CreateFrom(item, orderPrices)).ToList();
            current.Kitchen = CreateFrom(orderServiceItem.CookingPlace);
            // Single throws InvalidOperationException when no guest, or more than one guest, of
            // sourceOrder has the item's GuestId. Every item must match exactly one guest.
            current.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
            current.PrintTime = orderServiceItem.PrintTime;
            current.Status = orderServiceItem.CalculateOrderItemStatus();
            current.Deleted = orderServiceItem.IsDeleted();
            current.DeletionMethod = CreateFrom(orderServiceItem.DeletionMethod);
            current.Waiter = CreateFrom(orderServiceItem.Waiter);

			return current;
		}

        /// <summary>
        /// Projects one rate schedule entry, cached by Id like the service item. Its Price and Cost
        /// are read directly from the entry's record in orderPrices.
        /// </summary>
        internal IOrderServiceItemPeriod CreateFrom(IRateScheduleEntry source, IOrderPrices orderPrices)
		{
			if (source == null)
				return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity))
				return (IOrderServiceItemPeriod)cachedEntity;

			var current = new OrderServiceItemPeriod(source.Id);
			cache.Add(current.Id, current);
			current.Service = CreateFrom(source.Dish);
			current.ServiceCustomName = source.DishCustomName;
			current.Price = orderPrices[source].Price;
			current.Cost = orderPrices[source].Cost;
			current.ElapsedTime = source.ElapsedTime;

			return current;
		}

		/// <summary>
		/// Projects a compound item built from a primary component, a secondary component and
		/// common modifiers. The order-wide price, discount and tax collections are passed down
		/// unchanged, so each component and modifier reads its own entry.
		/// </summary>
		internal IOrderCompoundItem CreateFrom(ICompoundOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
		{
			if (source == null)
				return null;

			Entity cachedEntity;
			if (this.cache.TryGetValue(source.Id, out cachedEntity))
				return (IOrderCompoundItem)cachedEntity;

			var orderCompoundItem = source;
			OrderCompoundItem current = new OrderCompoundItem(orderCompoundItem.Id);
			this.cache.Add(current.Id, current);
			current.Template = CreateFrom(orderCompoundItem.ModifierSchema);
			// The size is taken from the compound item on each call and handed to the components
			// and modifiers. There it is used to pick food values.
			current.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			current.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			current.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
			// These four fixed modifier lists describe what may be chosen, not what was ordered.
			// Their overloads build new objects on every call and do not use the cache.
			current.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();
			current.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(CreateFrom).ToList();
			current.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();
			current.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();
			current.Amount = orderCompoundItem.GetAmount();
			current.CookingStartTime = orderCompoundItem.CookingStartTime;
			current.CookingFinishTime = orderCompoundItem.CookingFinishTime;
			current.CookingTime = orderCompoundItem.CookingRequiredTime;
			current.ServeTime = orderCompoundItem.ServeTime;
			current.Comment = CreateFrom(orderCompoundItem.Comment);
			// This is a direct numeric cast, so the API course is whichever value has the same
			// underlying number as the source course.
			current.Course = (OrderItemCourse)orderCompoundItem.Course;
			current.Size = CreateFrom(orderCompoundItem.ProductSize);
			current.Kitchen = CreateFrom(orderCompoundItem.CookingPlace);
			current.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
			current.PrintTime = orderCompoundItem.PrintTime;
			current.Status = orderCompoundItem.CalculateOrderItemStatus();
			current.Deleted = orderCompoundItem.IsDeleted();
			current.DeletionMethod = CreateFrom(orderCompoundItem.DeletionMethod);
			current.Waiter = CreateFrom(orderCompoundItem.Waiter);

			return current;
		}

		/// <summary>
		/// Projects one half of a compound item. The size parameter comes from the parent compound
		/// item, not from the component itself.
		/// </summary>
		internal IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent source, IProductSize size, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
		{
			if (source == null)
				return null;

			Entity cachedEntity;
			if (this.cache.TryGetValue(source.Id, out cachedEntity))
				return (IOrderCompoundItemComponent)cachedEntity;

			var compoundItemComponent = source;
			OrderCompoundItemComponent current = new OrderCompoundItemComponent(compoundItemComponent.Id);
			this.cache.Add(current.Id, current);
			current.Product = CreateFrom(compoundItemComponent.Dish);
			current.ProductCustomName = compoundItemComponent.DishCustomName;
			current.Price = orderPrices[compoundItemComponent].Price;
            // This flag only reports that PredefinedPrice has a value; the Price shown is still
            // the one read from orderPrices.
            current.IsPricePredefined = compoundItemComponent.PredefinedPrice.HasValue;
			current.Cost = orderPrices[compoundItemComponent].Cost;
			current.ResultSum = compoundItemComponent.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			current.TaxPercent = orderTaxes[compoundItemComponent].TaxCategory?.VatPercent;
			current.VatSum = orderTaxes[compoundItemComponent].VatSum?.Total;
			current.LocalTaxes = orderTaxes[compoundItemComponent].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
			// The component's modifiers receive the parent's size, so their food values follow the
			// same size as the component's.
			current.Modifiers = compoundItemComponent.Modifiers.Select(item => CreateFrom(item, size, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
            // Food value uses the same size as the modifiers, but passes false as the second
            // argument where modifier projection passes true.
            current.FoodValue = compoundItemComponent.Dish.TryGetFoodValue(size, false).ToApiFoodValue();

			return current;
		}

        /// <summary>
        /// Copies a fixed simple choice into a new object on each call, with no caching, so two
        /// calls return two distinct instances. The binding's Rank is exposed as MenuIndex.
        /// </summary>
        internal IFixedSimpleModifier CreateFrom(IFixedSimpleChoiceBinding source)
        {
            if (source == null)
                return null;

            return new FixedSimpleModifier
            {
                Product = CreateFrom(source.Product),
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
                DefaultAmount = source.DefaultAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount,
                AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
                MenuIndex = source.Rank
            };
        }

        /// <summary>
        /// Copies a fixed group choice. Its child bindings are mapped one by one through the
        /// child-binding overload below, and each call again produces new objects.
        /// </summary>
        internal IFixedGroupModifier CreateFrom(IFixedGroupChoiceBinding source)
        {
            if (source == null)
                return null;

            return new FixedGroupModifier
            {
                ProductGroup = CreateFrom(source.ProductGroup),
                Items = source.ChildBindings.Select(CreateFrom).ToList(),
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount
            };
        }

        /// <summary>
        /// Copies a child choice of a group; like the other fixed bindings it is neither cached nor
        /// given an Id.
        /// </summary>
        internal IFixedChildModifier CreateFrom(IFixedChildChoiceBinding source)
        {
            if (source == null)
                return null;

            return new FixedChildModifier
            {
                Product = CreateFrom(source.Product),
                DefaultAmount = source.DefaultAmount,
                HideIfDefaultAmount = source.HideIfDefaultAmount,
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount,
                AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount
            };
        }

		/// <summary>
		/// Projects a modifier entry of an order, cached by Id. Price, Cost and PayableAmount come
		/// from the entry's record in orderPrices, while Amount is the entry's own amount. The size
		/// passed in decides which food value is read.
		/// </summary>
		internal IOrderModifierItem CreateFrom(IChoiceBindingEntry source, IProductSize size, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
		{
			if (source == null)
				return null;

			Entity cachedEntity;
			if (this.cache.TryGetValue(source.Id, out cachedEntity))
				return (IOrderModifierItem)cachedEntity;

			var choiceBindingEntry = source;
			OrderModifierItem current = new OrderModifierItem(choiceBindingEntry.Id);
            this.cache.Add(current.Id, current);
            current.Product = CreateFrom(choiceBindingEntry.Dish);
            current.ProductCustomName = choiceBindingEntry.DishCustomName;
            current.ProductGroup = CreateFrom(source.ParentGroupModifer);
            current.Amount = choiceBindingEntry.Amount;
            current.PayableAmount = orderPrices[choiceBindingEntry].PayableAmount;
            current.Price = orderPrices[choiceBindingEntry].Price;
            current.IsPricePredefined = choiceBindingEntry.PredefinedPrice.HasValue;
            current.Cost = orderPrices[choiceBindingEntry].Cost;
            current.ResultSum = choiceBindingEntry.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            current.TaxPercent = orderTaxes[choiceBindingEntry].TaxCategory?.VatPercent;
            current.VatSum = orderTaxes[choiceBindingEntry].VatSum?.Total;
            current.LocalTaxes = orderTaxes[choiceBindingEntry].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
            current.Deleted = choiceBindingEntry.IsDeleted();
            current.DeletionMethod = CreateFrom(choiceBindingEntry.DeletionMethod);
			current.Kitchen = CreateFrom(choiceBindingEntry.GetCookingPlace());
			// IsSeparate is the negation of cooking with the main dish, so an entry cooked with
			// the main dish gets false.
			current.IsSeparate = !choiceBindingEntry.GetCookWithMainDish();
			current.AmountIndependentOfParentAmount = choiceBindingEntry.IsAmountIndependentOfParentAmount();
			// Modifier food values pass true as the second argument, unlike components, which pass
			// false.
			current.FoodValue = choiceBindingEntry.Dish.TryGetFoodValue(size, true).ToApiFoodValue();
            // CommodityMark is null when the entry has no commodity mark.
            current.CommodityMark = choiceBindingEntry.CommodityMark?.MarkBarcode;
            current.Codes = choiceBindingEntry.CodesConvertToApi();

            return current;
		}

        /// <summary>
        /// Removed items carry their own price, cost, amount and tax values, so nothing here reads
        /// orderPrices or orderTaxes. The result is not cached, and its Id comes from
        /// RemovedOrderItemId rather than an entity Id.
        /// </summary>
        internal IxteMex.Api.Data.Orders.IRemovedOrderItem CreateFrom(Brarovo.CashServer.Services.Data.Orders.IRemovedOrderItem source)
        {
            if (source == null)
                return null;

            return new RemovedOrderItem
            {
                Id = source.RemovedOrderItemId,
                Product = CreateFrom(source.Dish),
                ProductCustomName = source.DishCustomName,
                Price = source.Price,
                Amount = source.Amount,
                Cost = source.Cost,
                Waiter = CreateFrom(source.Waiter),
                LocalTaxes = source.LocalTaxes?.Select(CreateFrom).ToList(),
                TaxPercent = source.VatPercent,
                VatSum = source.VatSum,
                CookingPlaceType = CreateFrom(source.CookingPlaceType),
                CookingPlace = CreateFrom(source.CookingPlace),
                Comment = source.Comment,
                Size = CreateFrom(source.ProductSize),
                ParentId = source.ParentId
            };
        }

        /// <summary>
        /// Converts one local tax line; the tax's name and included-in-price flag are read through
        /// source.LocalTax.
        /// </summary>
        internal IxteMex.Api.Data.Orders.ILocalTaxInfo CreateFrom(Brarovo.CashServer.Services.Data.ILocalTaxInfo source)
        {
            if (source == null)
                return null;

            // Sum falls back to 0 when the source has no sum, but VatSum stays null in the same
            // situation. Only VatSum lets an API caller tell a missing value from zero.
            return new LocalTaxInfo
            {
                Name = source.LocalTax.Name,
                IsIncludedInPrice = source.LocalTax.IncludedInPrice,
                Sum = source.Sum?.Total ?? 0,
                Percent = source.Percent,
                VatSum = source.VatSum?.Total,
                VatPercent = source.VatPercent
            };
        }
	}
}
