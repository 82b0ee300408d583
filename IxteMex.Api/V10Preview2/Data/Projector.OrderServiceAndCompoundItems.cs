/*
 * Converts cash-server order data into API entities for time-billed service items and their rate
 * periods, compound items made of two components, modifier entries and removed items. Each mapping
 * for an entity that has an Id first checks the shared cache keyed by source Id. It registers the
 * new result in that cache before filling any property, then calls other CreateFrom overloads for
 * nested dishes, guests, taxes and modifiers. Prices, taxes and discounts come from order-wide
 * lookups that are passed down unchanged, so those lookups must cover every nested item. Fixed
 * modifier bindings and removed items are built fresh on every call and are not cached.
 */
extern alias IxteMexApiV10;
#pragma warning disable 612
#pragma warning disable 618
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMex.Api.V10Preview2.Data.Orders;
using IxteMex.Api.V10Preview2.Extensions;
using Entity = IxteMex.Api.Data.Entity;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
	internal sealed partial class Projector
    {
        /// <summary>
        /// Builds the API view of a time-paid service item; the order, price, discount and tax
        /// lookups are needed because several properties are computed against the whole order
        /// rather than read from the item.
        /// </summary>
        internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem source,IBaseOrderEntity sourceOrder,IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,IOrderTaxes orderTaxes)
        {
            // A null source maps to null, so callers can pass optional references straight
            // through.
            if (source == null)
            {
                return null;
            }
            Entity value;
            // A cached entry for this Id is returned as is; the cast assumes the same Id was
            // cached by this overload, and a different entity type would make it throw
            // InvalidCastException.
            if (cache.TryGetValue(source.Id, out value))
            {
                return (IOrderServiceItem)value;
            }
            var orderServiceItem = source;
            var result = new OrderServiceItem(orderServiceItem.Id);
            // The result is cached before its properties are set, so any nested CreateFrom call
            // that reaches the same Id gets this instance instead of building a second copy.
            cache.Add(result.Id, result);

            result.Service = CreateFrom(orderServiceItem.Dish);
            result.ServiceCustomName = orderServiceItem.DishCustomName;
            // Price is the rate for one duration step, while Cost on the next line includes the
            // item's children; RemainingLimitCost reads only this item's own entry in orderPrices.
            result.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
            result.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
            result.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
            // Uses the root-item result-sum calculation with discounts and taxes, unlike
            // components and modifiers, which use the per-item variant.
            result.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder,orderPrices,orderDiscounts,orderTaxes);
            // When the item has no tax category, or no VAT sum, the null-conditional leaves
            // TaxPercent or VatSum null rather than zero.
            result.TaxPercent = orderTaxes[orderServiceItem].TaxCategory?.VatPercent;
            result.VatSum = orderTaxes[orderServiceItem].VatSum?.Total;
            // If either LocalTaxes or GetTaxes() is null, the whole chain short-circuits and
            // LocalTaxes stays null, not an empty list.
            result.LocalTaxes = orderTaxes[orderServiceItem].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
            result.TimeLimit = orderServiceItem.TimeLimit;
            result.IsStarted = orderServiceItem.IsStarted();
            result.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
            // Each rate schedule entry becomes a period through the overload below, sharing the
            // same orderPrices, so period prices come from the same lookup as the parent.
            result.Periods = orderServiceItem.RateScheduleEntries.Select(item => CreateFrom(item,orderPrices)).ToList();
            result.Kitchen = CreateFrom(orderServiceItem.CookingPlace);
            // Single throws if no guest, or more than one guest, in the order has this item's
            // GuestId, so the item's guest must appear exactly once in sourceOrder.Guests.
            result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
            result.PrintTime = orderServiceItem.PrintTime;
            result.Status = orderServiceItem.CalculateOrderItemStatus();
            result.Deleted = orderServiceItem.IsDeleted();
            result.DeletionMethod = CreateFrom(orderServiceItem.DeletionMethod);
            result.Waiter = CreateFrom(orderServiceItem.Waiter);
            return result;
        }

        /// <summary>
        /// Maps one rate schedule entry of a service item; Price and Cost come from the order-wide
        /// price lookup, while ElapsedTime is read from the entry itself.
        /// </summary>
        internal IOrderServiceItemPeriod CreateFrom(IRateScheduleEntry source,IOrderPrices orderPrices)
        {
            if (source == null)
            {
                return null;
            }
            Entity value;
            if (cache.TryGetValue(source.Id, out value))
            {
                return (IOrderServiceItemPeriod)value;
            }
            var dishOrderEntry = source;
            var result = new OrderServiceItemPeriod(dishOrderEntry.Id);
            cache.Add(result.Id, result);

            result.Service = CreateFrom(dishOrderEntry.Dish);
            result.ServiceCustomName = dishOrderEntry.DishCustomName;
            result.Price = orderPrices[dishOrderEntry].Price;
            result.Cost = orderPrices[dishOrderEntry].Cost;
            result.ElapsedTime = source.ElapsedTime;
            return result;
        }

        /// <summary>
        /// Builds the API view of a compound item: two components plus common modifiers, together
        /// with the fixed modifier bindings that list which modifiers are available.
        /// </summary>
        internal IOrderCompoundItem CreateFrom(ICompoundOrderItem source,IBaseOrderEntity sourceOrder,IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }
            Entity value;
            if (cache.TryGetValue(source.Id, out value))
            {
                return (IOrderCompoundItem)value;
            }
            var orderCompoundItem = source;
            var result = new OrderCompoundItem(orderCompoundItem.Id);
            cache.Add(result.Id, result);

            result.Template = CreateFrom(orderCompoundItem.ModifierSchema);
            // Both components and every common modifier get the size returned by
            // TryGetOrderItemSize for the compound item, so their food values and nested modifiers
            // use the whole item's size.
            result.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent,source.TryGetOrderItemSize(),sourceOrder,orderPrices,orderDiscounts,orderTaxes);
            result.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent,source.TryGetOrderItemSize(),sourceOrder,orderPrices,orderDiscounts,orderTaxes);
            result.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item,source.TryGetOrderItemSize(),sourceOrder,orderPrices,orderDiscounts,orderTaxes)).ToList();
            // The fixed bindings become the Available* lists through the non-cached binding
            // overloads, so each call yields new binding objects.
            result.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();
            result.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(CreateFrom).ToList();
            result.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();
            result.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();
            result.Amount = orderCompoundItem.GetAmount();
            result.CookingStartTime = orderCompoundItem.CookingStartTime;
            result.CookingFinishTime = orderCompoundItem.CookingFinishTime;
            result.CookingTime = orderCompoundItem.CookingRequiredTime;
            result.ServeTime = orderCompoundItem.ServeTime;
            result.Comment = CreateFrom(orderCompoundItem.Comment);
            // Plain numeric enum cast with no range check; it relies on the source course values
            // lining up with OrderItemCourse.
            result.Course = (OrderItemCourse)orderCompoundItem.Course;
            result.Size = CreateFrom(orderCompoundItem.ProductSize);
            result.Kitchen = CreateFrom(orderCompoundItem.CookingPlace);
            // Same rule as for service items: exactly one guest with a matching Id must exist, or
            // Single throws.
            result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
            result.PrintTime = orderCompoundItem.PrintTime;
            result.Status = orderCompoundItem.CalculateOrderItemStatus();
            result.Deleted = orderCompoundItem.IsDeleted();
            result.DeletionMethod = CreateFrom(orderCompoundItem.DeletionMethod);
            result.Waiter = CreateFrom(orderCompoundItem.Waiter);
            return result;
        }

        /// <summary>
        /// Maps one half of a compound item; size is taken from the parent compound item rather
        /// than from the component, and is passed on to every modifier below it.
        /// </summary>
        internal IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent source,IProductSize size,IBaseOrderEntity sourceOrder,IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }
            Entity value;
            if (cache.TryGetValue(source.Id, out value))
            {
                return (IOrderCompoundItemComponent)value;
            }
            var dishOrderEntry = source;
            var result = new OrderCompoundItemComponent(dishOrderEntry.Id);
            cache.Add(result.Id, result);

            result.Product = CreateFrom(dishOrderEntry.Dish);
            result.ProductCustomName = dishOrderEntry.DishCustomName;
            result.Price = orderPrices[dishOrderEntry].Price;
            // IsPricePredefined only reports whether a predefined price is set; Price itself still
            // comes from orderPrices.
            result.IsPricePredefined = dishOrderEntry.PredefinedPrice != null;
            result.Cost = orderPrices[dishOrderEntry].Cost;
            result.ResultSum = dishOrderEntry.CalculateOrderItemResultSum(sourceOrder,orderPrices,orderDiscounts,orderTaxes);
            result.TaxPercent = orderTaxes[dishOrderEntry].TaxCategory?.VatPercent;
            result.VatSum = orderTaxes[dishOrderEntry].VatSum?.Total;
            result.LocalTaxes = orderTaxes[dishOrderEntry].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
            result.Modifiers = dishOrderEntry.Modifiers.Select(item => CreateFrom(item,size,sourceOrder,orderPrices,orderDiscounts,orderTaxes)).ToList();
            // Food value is requested with false as the second argument, whereas the modifier
            // mapping passes true for the same call.
            result.FoodValue = dishOrderEntry.Dish.TryGetFoodValue(size, false).ToApiFoodValue();
            return result;
        }

        /// <summary>
        /// Builds a new object on every call with no cache lookup; the binding's Rank is exposed as
        /// MenuIndex.
        /// </summary>
        internal IFixedSimpleModifier CreateFrom(IFixedSimpleChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }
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
        /// Each child binding is mapped through the child overload below, so the group's Items list
        /// keeps the order of ChildBindings.
        /// </summary>
        internal IFixedGroupModifier CreateFrom(IFixedGroupChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }
            return new FixedGroupModifier
                   {
                       ProductGroup = CreateFrom(source.ProductGroup),
                       Items = source.ChildBindings.Select(CreateFrom).ToList(),
                       MinimumAmount = source.MinimumAmount,
                       MaximumAmount = source.MaximumAmount
                   };
        }

        /// <summary>
        /// Copies a group member's amount limits and default-amount flags into a new object on
        /// every call.
        /// </summary>
        internal IFixedChildModifier CreateFrom(IFixedChildChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }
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
        /// Maps one modifier entry; size comes from the enclosing component or compound item and is
        /// used only for the food value.
        /// </summary>
        internal IOrderModifierItem CreateFrom(IChoiceBindingEntry source,IProductSize size,IBaseOrderEntity sourceOrder,IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }
            Entity value;
            if (cache.TryGetValue(source.Id, out value))
            {
                return (IOrderModifierItem)value;
            }
            var orderModifierItem = source;
            var result = new OrderModifierItem(orderModifierItem.Id);
            cache.Add(result.Id, result);

            result.Product = CreateFrom(orderModifierItem.Dish);
            result.ProductCustomName = orderModifierItem.DishCustomName;
            result.ProductGroup = CreateFrom(source.ParentGroupModifer);
            // Amount is the entry's own quantity, while PayableAmount on the next line comes from
            // the price lookup and can differ from it.
            result.Amount = orderModifierItem.Amount;
            result.PayableAmount = orderPrices[orderModifierItem].PayableAmount;
            result.Price = orderPrices[orderModifierItem].Price;
            result.IsPricePredefined = orderModifierItem.PredefinedPrice != null;
            result.Cost = orderPrices[orderModifierItem].Cost;
            result.ResultSum = orderModifierItem.CalculateOrderItemResultSum(sourceOrder,orderPrices,orderDiscounts,orderTaxes);
            result.TaxPercent = orderTaxes[orderModifierItem].TaxCategory?.VatPercent;
            result.VatSum = orderTaxes[orderModifierItem].VatSum?.Total;
            result.LocalTaxes = orderTaxes[orderModifierItem].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
            result.Deleted = orderModifierItem.IsDeleted();
            result.DeletionMethod = CreateFrom(orderModifierItem.DeletionMethod);
            result.Kitchen = CreateFrom(orderModifierItem.GetCookingPlace());
            // IsSeparate is the negation of cooking with the main dish, so a modifier cooked
            // together with its dish reports false.
            result.IsSeparate = !orderModifierItem.GetCookWithMainDish();
            result.AmountIndependentOfParentAmount = orderModifierItem.IsAmountIndependentOfParentAmount();
            result.FoodValue = orderModifierItem.Dish.TryGetFoodValue(size, true).ToApiFoodValue();
            // With no commodity mark, CommodityMark stays null instead of throwing.
            result.CommodityMark = orderModifierItem.CommodityMark?.MarkBarcode;
            result.Codes = orderModifierItem.CodesConvertToApi();
            return result;
        }

        /// <summary>
        /// Maps an item already removed from the order; prices, amounts and taxes are read from the
        /// removed record itself, so no price or tax lookup is needed, and the result is not
        /// cached.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IRemovedOrderItem CreateFrom(Brarovo.CashServer.Services.Data.Orders.IRemovedOrderItem source)
        {
            if (source == null)
            {
                return null;
            }
            return new RemovedOrderItem
                   {
                       Id = source.RemovedOrderItemId,
                       Product = CreateFrom(source.Dish),
                       ProductCustomName = source.DishCustomName,
                       Price = source.Price,
                       Amount = source.Amount,
                       Cost = source.Cost,
                       Waiter = CreateFrom(source.Waiter),
                       TaxPercent = source.VatPercent,
                       VatSum = source.VatSum,
                       LocalTaxes = source.LocalTaxes?.Select(CreateFrom).ToList(),
                       CookingPlaceType = CreateFrom(source.CookingPlaceType),
                       CookingPlace = CreateFrom(source.CookingPlace),
                       Comment = source.Comment,
                       Size = CreateFrom(source.ProductSize),
                       ParentId = source.ParentId
                   };
        }
    }
}
