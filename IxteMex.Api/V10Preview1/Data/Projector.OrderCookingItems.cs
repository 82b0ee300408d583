/*
 * Converts a cooking order item from the cash server model into a V10Preview1 API object, either
 * as a product item or as a compound item. Both methods use the shared cache keyed by item Id. An
 * item is added to the cache before its properties are filled, so a nested projection that reaches
 * the same Id gets this instance back instead of building it again. Prices, taxes and discounts
 * come from the per-order collections the caller passes in, and the guest is looked up in the
 * source order. Components and assigned modifiers are projected through CreateFrom overloads that
 * also receive the item's size.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.EntityBuilders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;

    using Data = Brarovo.CashServer.Services.Data;
    using Extensions = Brarovo.CashServer.Services.Extensions;
    using IxteMex.Api.V10Preview1.Extensions;
    using Events = Brarovo.CashServer.Services.Events;
    using EntityBuilders = Brarovo.CashServer.Services.EntityBuilders;

    using V7 = IxteMex.Api.V7.Data;

    internal sealed partial class Projector
    {
        /// <summary>
        /// Creates a projected version of the
        /// <paramref name="source"/>.
        /// </summary>
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderCookingItem CreateFrom(
            Data.Orders.ICookingOrderItem source,
            Data.Orders.IBaseOrderEntity sourceOrder,
            Data.PriceList.IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,
            Data.PriceList.IOrderTaxes orderTaxes)
        {
            // A null source gives a null result. A cached entity for the same Id is returned as
            // is, and the cast assumes that whatever was cached under this Id is a cooking item.
            if (source == null) return null;
            IxteMex.Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderCookingItem) entity;

            // Product items take this branch. Any other source reaches the explicit cast below,
            // which throws InvalidCastException if the source is not a compound item either.
            var orderProductItem = source as Data.Orders.IProductOrderItem;
            if (orderProductItem != null)
            {
                var projectedOrder = new IxteMex.Api.V10Preview1.Data.Orders.OrderProductItem(orderProductItem.Id);
                // The item is cached before any child is projected, so a later lookup of this Id
                // during the calls below returns this partly filled object.
                this.cache.Add(projectedOrder.Id, projectedOrder);
                projectedOrder.Product = this.CreateFrom(orderProductItem.Dish);
                projectedOrder.ProductCustomName = orderProductItem.DishCustomName;
                // Price and Cost both come from the entry that orderPrices holds for this item, so
                // the caller must supply prices for every item it projects.
                projectedOrder.Price = orderPrices[orderProductItem].Price;
                projectedOrder.Cost = orderPrices[orderProductItem].Cost;
                projectedOrder.OpenPrice = orderProductItem.OpenPrice;
                // True when either a predefined or an open price exists; for example, an open
                // price with no predefined price still counts as predefined.
                projectedOrder.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
                // An item without a commodity mark leaves CommodityMark null rather than failing.
                projectedOrder.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
                projectedOrder.Codes = IDishOrderEntryExtensions.CodesConvertToApi(orderProductItem);
                // The result sum is computed against the whole order with its prices, discounts
                // and taxes, not only from this item's own price.
                projectedOrder.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                // TaxPercent is null when the item's tax entry has no tax category, and VatSum is
                // null when it has no VAT sum.
                projectedOrder.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
                projectedOrder.VatSum = orderTaxes[orderProductItem].VatSum?.Total;
                // LocalTaxes stays null when there are no local taxes or GetTaxes returns null;
                // otherwise each tax is projected into a new list.
                projectedOrder.LocalTaxes = orderTaxes[orderProductItem].LocalTaxes?.GetTaxes()?.Select(this.CreateFrom).ToList();
                // Each assigned modifier receives this item's size and the same order context, so
                // its price and sum reflect the parent item's size.
                projectedOrder.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
                projectedOrder.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(this.CreateFrom).ToList();
                projectedOrder.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(this.CreateFrom).ToList();
                // Food value is taken from the dish for this item's size.
                projectedOrder.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
                projectedOrder.Amount = orderProductItem.GetAmount();
                projectedOrder.CookingStartTime = orderProductItem.CookingStartTime;
                projectedOrder.CookingFinishTime = orderProductItem.CookingFinishTime;
                projectedOrder.CookingTime = orderProductItem.CookingRequiredTime;
                projectedOrder.ServeTime = orderProductItem.ServeTime;
                projectedOrder.Comment = this.CreateFrom(orderProductItem.Comment);
                // The course enum is converted by numeric value, so both enums need matching
                // underlying values.
                projectedOrder.Course = (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse)orderProductItem.Course;
                projectedOrder.Size = this.CreateFrom(orderProductItem.ProductSize);
                projectedOrder.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
                // Single requires exactly one guest in the order with this GuestId; no match or
                // several matches throw InvalidOperationException.
                projectedOrder.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
                projectedOrder.PrintTime = orderProductItem.PrintTime;
                // Status and Deleted are derived through extension methods rather than copied from
                // a stored field.
                projectedOrder.Status = orderProductItem.CalculateOrderItemStatus();
                projectedOrder.Deleted = orderProductItem.IsDeleted();
                projectedOrder.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
                projectedOrder.Waiter = this.CreateFrom(orderProductItem.Waiter);

                return projectedOrder;
            }

            // Anything that is not a product item is treated as a compound item from here on.
            var orderCompoundItem = (Data.Orders.ICompoundOrderItem) source;
            var projectedOrderCompoundItem = new IxteMex.Api.V10Preview1.Data.Orders.OrderCompoundItem(orderCompoundItem.Id);
            // The compound item is cached before its components are projected, for the same reason
            // as the product branch.
            this.cache.Add(projectedOrderCompoundItem.Id, projectedOrderCompoundItem);
            projectedOrderCompoundItem.Template = this.CreateFrom(orderCompoundItem.ModifierSchema);
            // Both components are projected with the compound item's size and the same prices,
            // discounts and taxes, so each one is priced for the size chosen on the compound item.
            projectedOrderCompoundItem.PrimaryComponent = this.CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            projectedOrderCompoundItem.SecondaryComponent = this.CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            // Common modifiers apply to the whole compound item and also receive the compound
            // item's size.
            projectedOrderCompoundItem.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
            projectedOrderCompoundItem.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(this.CreateFrom).ToList();
            projectedOrderCompoundItem.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(this.CreateFrom).ToList();
            // The splittable modifier sets are exposed as the modifiers available to each
            // component.
            projectedOrderCompoundItem.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(this.CreateFrom).ToList();
            projectedOrderCompoundItem.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(this.CreateFrom).ToList();
            // Amount and the cooking times are read from the compound item itself, not from its
            // components.
            projectedOrderCompoundItem.Amount = orderCompoundItem.GetAmount();
            projectedOrderCompoundItem.CookingStartTime = orderCompoundItem.CookingStartTime;
            projectedOrderCompoundItem.CookingFinishTime = orderCompoundItem.CookingFinishTime;
            projectedOrderCompoundItem.CookingTime = orderCompoundItem.CookingRequiredTime;
            projectedOrderCompoundItem.ServeTime = orderCompoundItem.ServeTime;
            projectedOrderCompoundItem.Comment = this.CreateFrom(orderCompoundItem.Comment);
            projectedOrderCompoundItem.Course = (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse)orderCompoundItem.Course;
            projectedOrderCompoundItem.Size = this.CreateFrom(orderCompoundItem.ProductSize);
            projectedOrderCompoundItem.Kitchen = this.CreateFrom(orderCompoundItem.CookingPlace);
            // As in the product branch, exactly one guest in the order must have this GuestId or
            // Single throws.
            projectedOrderCompoundItem.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
            projectedOrderCompoundItem.PrintTime = orderCompoundItem.PrintTime;
            // Status is calculated for the compound item as a whole.
            projectedOrderCompoundItem.Status = orderCompoundItem.CalculateOrderItemStatus();
            projectedOrderCompoundItem.Deleted = orderCompoundItem.IsDeleted();
            projectedOrderCompoundItem.DeletionMethod = this.CreateFrom(orderCompoundItem.DeletionMethod);
            // The waiter comes from the compound item, with no component involved.
            projectedOrderCompoundItem.Waiter = this.CreateFrom(orderCompoundItem.Waiter);

            return projectedOrderCompoundItem;
        }

        /// <summary>
        /// Creates a projected version of the
        /// <paramref name="source"/>.
        /// </summary>
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderProductItem CreateFrom(
            Data.Orders.IProductOrderItem source,
            Data.Orders.IBaseOrderEntity sourceOrder,
            Data.PriceList.IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,
            Data.PriceList.IOrderTaxes orderTaxes)
        {
            // This overload produces the same projection as the product branch of the method
            // above. It shares that method's cache, so a product item projected through either
            // overload yields a single instance per Id. A null source returns null.
            if (source == null) return null;
            IxteMex.Api.Data.Entity entity;
            // The cast assumes that the entity cached under this Id is a product item; an entry of
            // another type would throw InvalidCastException.
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderProductItem) entity;

            var orderProductItem = source;
            var projectedOrder = new IxteMex.Api.V10Preview1.Data.Orders.OrderProductItem(orderProductItem.Id);
            // Caching before the children are filled keeps nested lookups of this Id from building
            // a second object.
            this.cache.Add(projectedOrder.Id, projectedOrder);
            projectedOrder.Product = this.CreateFrom(orderProductItem.Dish);
            projectedOrder.ProductCustomName = orderProductItem.DishCustomName;
            projectedOrder.Price = orderPrices[orderProductItem].Price;
            projectedOrder.Cost = orderPrices[orderProductItem].Cost;
            projectedOrder.OpenPrice = orderProductItem.OpenPrice;
            // True when either a predefined price or an open price is set.
            projectedOrder.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
            projectedOrder.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
            projectedOrder.Codes = IDishOrderEntryExtensions.CodesConvertToApi(orderProductItem);
            // The sum depends on the whole order's prices, discounts and taxes, which the caller
            // passes through unchanged.
            projectedOrder.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            projectedOrder.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
            projectedOrder.VatSum = orderTaxes[orderProductItem].VatSum?.Total;
            // LocalTaxes is null when the tax entry has no local taxes or GetTaxes returns null.
            projectedOrder.LocalTaxes = orderTaxes[orderProductItem].LocalTaxes?.GetTaxes()?.Select(this.CreateFrom).ToList();
            // Modifiers are projected with this item's size and order context.
            projectedOrder.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
            projectedOrder.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(this.CreateFrom).ToList();
            projectedOrder.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(this.CreateFrom).ToList();
            projectedOrder.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
            projectedOrder.Amount = orderProductItem.GetAmount();
            projectedOrder.CookingStartTime = orderProductItem.CookingStartTime;
            projectedOrder.CookingFinishTime = orderProductItem.CookingFinishTime;
            projectedOrder.CookingTime = orderProductItem.CookingRequiredTime;
            projectedOrder.ServeTime = orderProductItem.ServeTime;
            projectedOrder.Comment = this.CreateFrom(orderProductItem.Comment);
            // The numeric cast requires that both course enums share their underlying values.
            projectedOrder.Course = (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse)orderProductItem.Course;
            projectedOrder.Size = this.CreateFrom(orderProductItem.ProductSize);
            projectedOrder.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
            // Exactly one guest in the order must match GuestId, otherwise Single throws.
            projectedOrder.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
            projectedOrder.PrintTime = orderProductItem.PrintTime;
            // Status and Deleted come from extension methods rather than stored fields.
            projectedOrder.Status = orderProductItem.CalculateOrderItemStatus();
            projectedOrder.Deleted = orderProductItem.IsDeleted();
            projectedOrder.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
            // The projected item is returned after every property is set, and the same instance
            // stays in the cache for later calls with this Id.
            projectedOrder.Waiter = this.CreateFrom(orderProductItem.Waiter);

            return projectedOrder;
        }
    }
}
