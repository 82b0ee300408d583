/*
 * Turns an order's root item into its version-9 API object, choosing a product, compound or
 * time-paid service shape by the runtime type of the source. Each branch creates the API object,
 * stores it in the projector's shared cache under the item id, and only then fills its properties,
 * handing nested values to the other CreateFrom overloads. Prices, costs, result sums and tax
 * percents are read from the order-level price, discount and tax collections passed in, so they
 * must belong to the same order as the item.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.V9.Extensions;
using ApiV9 = IxteMexApiV9::IxteMex.Api.Data;
using ApiV10 = IxteMex.Api.V10.Data;
using NativeDeliveries = IxteMex.Api.Data.Delivery;
using NativeKitchens = IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using NativeSecurity = IxteMexApiV9::IxteMex.Api.Data.Security;
using NativeSettings = IxteMexApiV9::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V9.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Создает объект класса <see cref="IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderRootItem"/> из объекта класса <see cref="Brarovo.CashServer.Services.Data.Orders.IRootOrderItem"/>
        /// </summary>
        internal ApiV9.Orders.IOrderRootItem CreateFrom(IRootOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            // A missing item maps to null rather than failing.
            if (source == null)
                return null;

            // An item already projected by this projector is returned as the same instance; the
            // cast assumes the cached entry under this id is a root order item.
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (ApiV9.Orders.IOrderRootItem)entity;
            }

            // ReSharper disable once SuspiciousTypeConversion.Global
            if (source is IProductOrderItem orderProductItem)
            {
                IxteMex.Api.V9.Data.Orders.OrderProductItem value = new(orderProductItem.Id);
                // The object is cached before its nested values are built, so any nested
                // projection that reaches this id gets this instance instead of starting the item
                // again.
                cache.Add(value.Id, value);
                value.Product = this.CreateFrom(orderProductItem.Dish);
                value.ProductCustomName = orderProductItem.DishCustomName;
                // Price and cost come from this item's entry in the order prices, so the item must
                // have an entry there.
                value.Price = orderPrices[orderProductItem].Price;
                value.Cost = orderPrices[orderProductItem].Cost;
                value.OpenPrice = orderProductItem.OpenPrice;
                // True when either price source is set: a predefined price with no open price
                // gives true, and both null gives false.
                value.IsPricePredefined = orderProductItem.PredefinedPrice is not null || orderProductItem.OpenPrice is not null;
                value.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
                value.Codes = orderProductItem.CodesConvertToApi();
                // The final sum is computed from the order together with its prices, discounts and
                // taxes, not from the item alone.
                value.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                // Stays null when the item has no tax category.
                value.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
                // Each bound modifier is projected with the root item's size, so modifier data
                // follows the size the product was ordered in.
                value.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
                value.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(this.CreateFrom).ToList();
                value.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(this.CreateFrom).ToList();
                // Food value is looked up for the dish at the item's size before being converted
                // to the API form.
                value.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
                value.Amount = orderProductItem.GetAmount();
                value.CookingStartTime = orderProductItem.CookingStartTime;
                value.CookingFinishTime = orderProductItem.CookingFinishTime;
                value.CookingTime = orderProductItem.CookingRequiredTime;
                value.ServeTime = orderProductItem.ServeTime;
                value.Comment = this.CreateFrom(orderProductItem.Comment);
                // The internal course is converted to the API enum by a plain numeric cast, so the
                // two enums must keep matching underlying values.
                value.Course = (IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse)orderProductItem.Course;
                value.Size = this.CreateFrom(orderProductItem.ProductSize);
                value.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
                // Single throws unless exactly one guest of the order has the item's guest id, so
                // every item must point at a guest present in sourceOrder.Guests.
                value.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
                value.PrintTime = orderProductItem.PrintTime;
                // Status is derived from the item's state at projection time rather than copied
                // from a stored field.
                value.Status = orderProductItem.CalculateOrderItemStatus();
                value.Deleted = orderProductItem.IsDeleted();
                value.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
                value.Waiter = this.CreateFrom(orderProductItem.Waiter);
                return value;
            }

            // ReSharper disable once SuspiciousTypeConversion.Global
            if (source is ICompoundOrderItem orderCompoundItem)
            {
                // Compound items follow the same cache-first order as products, so shared
                // components and modifiers resolve to one instance.
                IxteMex.Api.V9.Data.Orders.OrderCompoundItem value = new(orderCompoundItem.Id);
                cache.Add(value.Id, value);
                value.Template = this.CreateFrom(orderCompoundItem.ModifierSchema);
                // Both components get the compound item's size, so their prices and modifiers are
                // projected for that size.
                value.PrimaryComponent = this.CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                value.SecondaryComponent = this.CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                value.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
                value.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(this.CreateFrom).ToList();
                value.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(this.CreateFrom).ToList();
                // Splittable modifiers become the per-component lists, and fixed common modifiers
                // become the common lists.
                value.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(this.CreateFrom).ToList();
                value.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(this.CreateFrom).ToList();
                // Amount is computed through the compound-specific extension, called in static
                // form.
                value.Amount = CompoundOrderItemExtensions.GetAmount(orderCompoundItem);
                value.CookingStartTime = orderCompoundItem.CookingStartTime;
                value.CookingFinishTime = orderCompoundItem.CookingFinishTime;
                value.CookingTime = orderCompoundItem.CookingRequiredTime;
                value.ServeTime = orderCompoundItem.ServeTime;
                value.Comment = this.CreateFrom(orderCompoundItem.Comment);
                value.Course = (IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse)orderCompoundItem.Course;
                value.Size = this.CreateFrom(orderCompoundItem.ProductSize);
                value.Kitchen = this.CreateFrom(orderCompoundItem.CookingPlace);
                // The same single-guest rule as for products applies here.
                value.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
                value.PrintTime = orderCompoundItem.PrintTime;
                value.Status = orderCompoundItem.CalculateOrderItemStatus();
                value.Deleted = orderCompoundItem.IsDeleted();
                value.DeletionMethod = this.CreateFrom(orderCompoundItem.DeletionMethod);
                value.Waiter = this.CreateFrom(orderCompoundItem.Waiter);
                return value;
            }

            // Any source that is neither a product nor a compound item is cast to a time-paid
            // service item, and a source of another type ends with an InvalidCastException.
            var orderServiceItem = (ITimePayServiceOrderItem)source;
            {
                IxteMex.Api.V9.Data.Orders.OrderServiceItem value = new(orderServiceItem.Id);
                cache.Add(value.Id, value);
                value.Service = this.CreateFrom(orderServiceItem.Dish);
                value.ServiceCustomName = orderServiceItem.DishCustomName;
                // The price is per duration step, while the cost includes child items. Both are
                // worked out from the order prices by extension methods.
                value.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
                value.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
                // Unlike Cost, this value is the item's own cost entry in the order prices, with
                // no children added.
                value.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
                value.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                value.TaxPercent = orderTaxes[orderServiceItem].TaxCategory?.VatPercent;
                value.TimeLimit = orderServiceItem.TimeLimit;
                value.IsStarted = orderServiceItem.IsStarted();
                // The rate schedule is converted by an extension that receives this projector, so
                // nested values can be projected with it.
                value.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
                // Each rate schedule entry becomes a period, priced from the same order prices.
                value.Periods = orderServiceItem.RateScheduleEntries.Select(item => this.CreateFrom(item, orderPrices)).ToList();
                value.Kitchen = this.CreateFrom(orderServiceItem.CookingPlace);
                // The guest lookup again needs exactly one matching guest in the order.
                value.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
                value.PrintTime = orderServiceItem.PrintTime;
                value.Status = orderServiceItem.CalculateOrderItemStatus();
                value.Deleted = orderServiceItem.IsDeleted();
                value.DeletionMethod = this.CreateFrom(orderServiceItem.DeletionMethod);
                value.Waiter = this.CreateFrom(orderServiceItem.Waiter);
                return value;
            }
        }
    }
}
