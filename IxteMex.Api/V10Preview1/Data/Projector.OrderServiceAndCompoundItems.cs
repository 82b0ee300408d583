/*
 * Turns the cash server's time-billed service items, their rate schedule periods, compound items
 * with their components and modifiers, fixed modifier bindings and removed items into API order
 * objects. Every projection of an entity with its own Id first checks the shared cache and
 * registers the new object there before filling it, so repeated requests for one Id return the
 * same instance. None of these methods computes a price, discount or tax by itself: they read
 * order-wide orderPrices and orderTaxes lookups, or hand them, with the order and its discounts,
 * to result-sum helpers. Compound items pass their size down to components and modifiers, while
 * fixed bindings and removed items are built anew on each call.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.CrossPlatform;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.History;
using Brarovo.Data.Orders;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Options;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Terminals;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMex.Api.V9;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using OrderModifierItem = IxteMex.Api.V10Preview1.Data.Orders.OrderModifierItem;
using Brarovo.Data;
using ILocalTaxInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ILocalTaxInfo;
using LocalTaxInfo = IxteMex.Api.V10Preview1.Data.Orders.LocalTaxInfo;
using ApiOrders = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using ServiceOrders = Brarovo.CashServer.Services.Data.Orders;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class Projector
    {
        /// <summary>
        /// Builds a time-billed service item: prices and taxes come from the order-wide lookups,
        /// and each rate schedule entry becomes a period through the overload below with the same
        /// orderPrices.
        /// </summary>
        internal ApiOrders.IOrderServiceItem CreateFrom(ITimePayServiceOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            // A null source projects to null, so callers can pass optional items straight through.
            if (source == null)
            {
                return null;
            }

            Entity cached;
            // A cached hit is cast to the service item interface, so the cache must hold an object
            // of that type under this Id.
            if (cache.TryGetValue(source.Id, out cached))
            {
                return (ApiOrders.IOrderServiceItem)cached;
            }

            var data = new Orders.OrderServiceItem(source.Id);
            // The object is cached before its fields are filled, so any nested projection that
            // reaches this Id during filling gets this same instance instead of building a second
            // one.
            cache.Add(data.Id, data);

            data.Service = CreateFrom(source.Dish);
            data.ServiceCustomName = source.DishCustomName;
            // Price is per duration step and Cost comes from a helper that also takes the item's
            // children, while RemainingLimitCost reads only this item's own entry in orderPrices.
            data.Price = source.GetPricePerDurationStep(orderPrices); 
            data.Cost = source.CalculateCostWithChildren(orderPrices);
            data.RemainingLimitCost = orderPrices[source].Cost;
            // The result sum uses the root-item helper, which gets the whole order, prices,
            // discounts and taxes rather than this item alone.
            data.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            // TaxCategory and VatSum may be null, and then TaxPercent and VatSum stay null rather
            // than zero.
            data.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
            data.VatSum = orderTaxes[source].VatSum?.Total;
            // With no local taxes the list is null, not empty.
            data.LocalTaxes = orderTaxes[source].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
            data.TimeLimit = source.TimeLimit;
            data.IsStarted = source.IsStarted();
            data.RateSchedule = source.RateSchedule.ToApi(this);
            // Each period is cached under its own entry Id, so reprojecting the item reuses the
            // same period objects.
            data.Periods = source.RateScheduleEntries.Select(item => CreateFrom(item, orderPrices)).ToList();
            data.Kitchen = CreateFrom(source.CookingPlace);
            // Single needs exactly one guest in the order with the item's GuestId; if none or
            // several match, it throws InvalidOperationException and no item is returned.
            data.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            data.PrintTime = source.PrintTime;
            data.Status = source.CalculateOrderItemStatus();
            data.Deleted = source.IsDeleted();
            data.DeletionMethod = CreateFrom(source.DeletionMethod);
            data.Waiter = CreateFrom(source.Waiter);

            return data;
        }

        /// <summary>
        /// A period has no tax or result sum of its own; its price and cost come only from this
        /// entry's record in orderPrices.
        /// </summary>
        internal ApiOrders.IOrderServiceItemPeriod CreateFrom(IRateScheduleEntry source, IOrderPrices orderPrices)
        {
            if (source == null)
            {
                return null;
            }
            Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
            {
                return (ApiOrders.IOrderServiceItemPeriod)cached;
            }

            var data = new Orders.OrderServiceItemPeriod(source.Id);
            cache.Add(data.Id, data);

            data.Service = CreateFrom(source.Dish);
            data.ServiceCustomName = source.DishCustomName;
            data.Price = orderPrices[source].Price;
            data.Cost = orderPrices[source].Cost;
            data.ElapsedTime = source.ElapsedTime;

            return data;
        }

        /// <summary>
        /// Builds a compound item from its two components, the modifiers shared by both, and the
        /// fixed modifier bindings that say which modifiers may be chosen.
        /// </summary>
        internal ApiOrders.IOrderCompoundItem CreateFrom(ICompoundOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }

            Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
            {
                return (ApiOrders.IOrderCompoundItem)cached;
            }

            var result = new Orders.OrderCompoundItem(source.Id);
            cache.Add(result.Id, result);

            result.Template = CreateFrom(source.ModifierSchema);
            // TryGetOrderItemSize is evaluated again for each component and for each common
            // modifier, and that size then decides the food values further down.
            result.PrimaryComponent = CreateFrom(source.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            // A compound item without a second component gets a null SecondaryComponent, because
            // the component overload returns null for null input.
            result.SecondaryComponent = CreateFrom(source.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            // Common modifiers go through the same modifier-item projection as component
            // modifiers, so they are cached by Id and taxed through orderTaxes.
            result.CommonModifiers = source.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
            // The four Available lists come from fixed bindings, which are not cached, so each
            // call builds new binding objects.
            result.AvailableCommonSimpleModifiers = source.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();
            result.AvailableCommonGroupModifiers = source.FixedCommonGroupModifiers.Select(CreateFrom).ToList();
            result.AvailableComponentSimpleModifiers = source.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();
            result.AvailableComponentGroupModifiers = source.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();
            result.Amount = source.GetAmount();
            result.CookingStartTime = source.CookingStartTime;
            result.CookingFinishTime = source.CookingFinishTime;
            result.CookingTime = source.CookingRequiredTime;
            result.ServeTime = source.ServeTime;
            result.Comment = CreateFrom(source.Comment);
            // Course is converted by numeric cast, so both enums must keep the same underlying
            // values for each course.
            result.Course = (ApiOrders.OrderItemCourse)source.Course;
            result.Size = CreateFrom(source.ProductSize);
            result.Kitchen = CreateFrom(source.CookingPlace);
            // The guest lookup follows the same exactly-one rule as for service items.
            result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            result.PrintTime = source.PrintTime;
            result.Status = source.CalculateOrderItemStatus();
            result.Deleted = source.IsDeleted();
            result.DeletionMethod = CreateFrom(source.DeletionMethod);
            result.Waiter = CreateFrom(source.Waiter);

            return result;
        }

        /// <summary>
        /// Builds one half of a compound item; size comes from the owning compound item and is
        /// passed on to each modifier for its food value.
        /// </summary>
        internal ApiOrders.IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent source, IProductSize size, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }

            Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
            {
                return (ApiOrders.IOrderCompoundItemComponent)cached;
            }

            var result = new Orders.OrderCompoundItemComponent(source.Id);
            cache.Add(result.Id, result);

            result.Product = CreateFrom(source.Dish);
            result.ProductCustomName = source.DishCustomName;
            result.Price = orderPrices[source].Price;
            // IsPricePredefined only records whether a predefined price exists; the Price shown is
            // still read from orderPrices.
            result.IsPricePredefined = source.PredefinedPrice != null;
            result.Cost = orderPrices[source].Cost;
            // Unlike the service item, a component uses the plain item result-sum helper, not the
            // root-item one.
            result.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            result.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
            result.VatSum = orderTaxes[source].VatSum?.Total;
            result.LocalTaxes = orderTaxes[source].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
            result.Modifiers = source.Modifiers.Select(item => CreateFrom(item, size, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
            // Components pass false as the second argument of TryGetFoodValue where modifier items
            // pass true, so the two may report food values differently for the same dish and size.
            result.FoodValue = source.Dish.TryGetFoodValue(size, false).ToApiFoodValue();

            return result;
        }

        /// <summary>
        /// Builds a fixed simple modifier from a binding; it carries no Id and skips the cache, and
        /// its MenuIndex comes from the binding's Rank.
        /// </summary>
        internal ApiOrders.IFixedSimpleModifier CreateFrom(IFixedSimpleChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }

            return new Orders.FixedSimpleModifier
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
        /// A fixed group modifier nests one child modifier per child binding, through the overload
        /// below, in the order ChildBindings yields them.
        /// </summary>
        internal ApiOrders.IFixedGroupModifier CreateFrom(IFixedGroupChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }

            return new Orders.FixedGroupModifier
            {
                ProductGroup = CreateFrom(source.ProductGroup), 
                Items = source.ChildBindings.Select(CreateFrom).ToList(),
                MinimumAmount = source.MinimumAmount, 
                MaximumAmount = source.MaximumAmount 
            };
        }

        /// <summary>
        /// Child modifiers carry HideIfDefaultAmount, which simple modifiers lack, but no menu
        /// index.
        /// </summary>
        internal ApiOrders.IFixedChildModifier CreateFrom(IFixedChildChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }

            return new Orders.FixedChildModifier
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
        /// Builds a chosen modifier, whether common to a compound item or attached to a component,
        /// and caches it by the entry's Id.
        /// </summary>
        internal ApiOrders.IOrderModifierItem CreateFrom(IChoiceBindingEntry source, IProductSize size, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }

            Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
            {
                return (ApiOrders.IOrderModifierItem)cached;
            }

            var result = new OrderModifierItem(source.Id);
            cache.Add(result.Id, result);

            result.Product = CreateFrom(source.Dish);
            result.ProductCustomName = source.DishCustomName;
            // ParentGroupModifer is projected as the modifier's product group; if it is null,
            // ProductGroup is null.
            result.ProductGroup = CreateFrom(source.ParentGroupModifer);
            result.Amount = source.Amount;
            // PayableAmount comes from orderPrices apart from Amount, so the two may differ, for
            // instance when part of the amount is free of charge.
            result.PayableAmount = orderPrices[source].PayableAmount;
            result.Price = orderPrices[source].Price;
            result.IsPricePredefined = source.PredefinedPrice != null;
            result.Cost = orderPrices[source].Cost;
            result.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            result.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
            result.VatSum = orderTaxes[source].VatSum?.Total;
            result.LocalTaxes = orderTaxes[source].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
            result.Deleted = source.IsDeleted();
            result.DeletionMethod = CreateFrom(source.DeletionMethod);
            result.Kitchen = CreateFrom(source.GetCookingPlace());
            // IsSeparate is the inverse of cooking with the main dish: false from
            // GetCookWithMainDish gives true here.
            result.IsSeparate = !source.GetCookWithMainDish();
            result.AmountIndependentOfParentAmount = source.IsAmountIndependentOfParentAmount();
            result.FoodValue = source.Dish.TryGetFoodValue(size, true).ToApiFoodValue();
            // With no commodity mark, the barcode is null.
            result.CommodityMark = source.CommodityMark?.MarkBarcode;
            result.Codes = source.CodesConvertToApi();

            return result;
        }

        /// <summary>
        /// Builds a removed item from its stored values, including price, cost, VAT and local
        /// taxes, instead of the order-wide lookups, and does not cache it.
        /// </summary>
        internal ApiOrders.IRemovedOrderItem CreateFrom(ServiceOrders.IRemovedOrderItem source)
        {
            if (source == null)
            {
                return null;
            }

            var itemRemoved = new Orders.RemovedOrderItem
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
                LocalTaxes = source.LocalTaxes?.Select(CreateFrom).ToList()
            };

            itemRemoved.CookingPlaceType = CreateFrom(source.CookingPlaceType);
            itemRemoved.CookingPlace = CreateFrom(source.CookingPlace);
            itemRemoved.Comment = source.Comment;
            itemRemoved.Size = CreateFrom(source.ProductSize);
            // ParentId is copied as a plain identifier, not projected, so the parent object is
            // never loaded here.
            itemRemoved.ParentId = source.ParentId;

            return itemRemoved;
        }
    }
}
