/*
 * Turns cash-server order items (cooking, product, compound and time-paid service items, plus
 * their rate schedule periods) into API V8 order item objects. Each overload returns null for a
 * null source, then looks up the source id in the cache that all overloads share and returns the
 * earlier projection if one exists. Otherwise it creates the result, adds it to the cache before
 * filling any field, and fills nested parts through other CreateFrom overloads. The order, its
 * prices, its applied discounts and its taxes are passed down unchanged, so nested modifiers and
 * periods are valued from the same order-wide data.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMex.Api.V8.Data.Orders;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Guid = System.Guid;
 
#pragma warning disable 1591

namespace IxteMex.Api.V8.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Picks a branch by the runtime type of the source. Product items are mapped in the first
        /// block. Every other source is cast to a compound item, so a source that is neither type
        /// throws InvalidCastException at the cast.
        /// </summary>
        internal IOrderCookingItem CreateFrom(ICookingOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null) return null;

            IxteMex.Api.Data.Entity cached;
            // The cache is keyed only by id and is shared by every overload in this class. The
            // cast succeeds only if the entry under this id was created as an order cooking item
            // type.
            if (this.cache.TryGetValue(source.Id, out cached))
                return (IOrderCookingItem)cached;

            {
                var orderProductItem = source as IProductOrderItem;
                if (orderProductItem != null)
                {
                    var result = new OrderProductItem(orderProductItem.Id);
                    // The result is cached before its fields are set. A nested projection that
                    // reaches the same id then gets this instance back instead of building a
                    // second one.
                    this.cache.Add(result.Id, result);
                    result.Product = this.CreateFrom(orderProductItem.Dish);
                    result.ProductCustomName = orderProductItem.DishCustomName;
                    // Price and cost both come from the entry that the order-wide price table
                    // holds for this item, not from the dish itself.
                    result.Price = orderPrices[orderProductItem].Price;
                    result.Cost = orderPrices[orderProductItem].Cost;
                    result.OpenPrice = orderProductItem.OpenPrice;
                    // The price counts as predefined when either value is present. For example, an
                    // open price with no predefined price still gives true.
                    result.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
                    // An item without a commodity mark gets a null barcode rather than an error.
                    result.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
                    // The result sum needs the whole order context, because discounts and taxes
                    // applied to the order feed into this item's total.
                    result.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                    // TaxPercent stays null when the tax entry for this item has no tax category.
                    result.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
                    // Assigned modifiers are projected with the full order context, so they carry
                    // their own prices and sums. The available fixed modifiers below are projected
                    // from their definitions alone.
                    result.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
                    result.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
                    result.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
                    result.Amount = orderProductItem.GetAmount();
                    result.CookingStartTime = orderProductItem.CookingStartTime;
                    result.CookingFinishTime = orderProductItem.CookingFinishTime;
                    result.CookingTime = orderProductItem.CookingRequiredTime;
                    result.ServeTime = orderProductItem.ServeTime;
                    result.Comment = this.CreateFrom(orderProductItem.Comment);
                    // The cast keeps the numeric value of the course, so the two course enums must
                    // share their numbering.
                    result.Course = (OrderItemCourse)orderProductItem.Course;
                    result.Size = this.CreateFrom(orderProductItem.ProductSize);
                    result.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
                    // Single throws unless exactly one guest of the order has the item's guest id.
                    // Every item must therefore belong to a guest listed in sourceOrder.
                    result.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
                    result.PrintTime = orderProductItem.PrintTime;
                    result.Status = orderProductItem.CalculateOrderItemStatus();
                    result.Deleted = orderProductItem.IsDeleted();
                    result.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
                    result.Waiter = this.CreateFrom(orderProductItem.Waiter);
                    return result;
                }
            }

            {
                // A compound item has a primary and a secondary component. Both are projected with
                // the same order context as the item itself.
                var orderCompoundItem = (ICompoundOrderItem)source;
                var result = new OrderCompoundItem(orderCompoundItem.Id);
                this.cache.Add(result.Id, result);
                result.Template = this.CreateFrom(orderCompoundItem.ModifierSchema);
                result.PrimaryComponent = this.CreateFrom(orderCompoundItem.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                result.SecondaryComponent = this.CreateFrom(orderCompoundItem.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                // Common modifiers apply to the compound item as a whole and are projected with
                // prices. Fixed common modifiers become the modifiers available for the whole
                // item.
                result.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
                result.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
                result.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
                // Fixed splittable modifiers become the modifiers available per component, as
                // opposed to the common ones above.
                result.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
                result.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
                result.Amount = orderCompoundItem.GetAmount();
                result.CookingStartTime = orderCompoundItem.CookingStartTime;
                result.CookingFinishTime = orderCompoundItem.CookingFinishTime;
                result.CookingTime = orderCompoundItem.CookingRequiredTime;
                result.ServeTime = orderCompoundItem.ServeTime;
                result.Comment = this.CreateFrom(orderCompoundItem.Comment);
                result.Course = (OrderItemCourse)orderCompoundItem.Course;
                result.Size = this.CreateFrom(orderCompoundItem.ProductSize);
                result.Kitchen = this.CreateFrom(orderCompoundItem.CookingPlace);
                result.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
                result.PrintTime = orderCompoundItem.PrintTime;
                result.Status = orderCompoundItem.CalculateOrderItemStatus();
                result.Deleted = orderCompoundItem.IsDeleted();
                result.DeletionMethod = this.CreateFrom(orderCompoundItem.DeletionMethod);
                result.Waiter = this.CreateFrom(orderCompoundItem.Waiter);
                return result;
            }
        }

        /// <summary>
        /// Mirrors the product branch of the cooking-item overload field for field. It is used when
        /// the caller already holds a product item. A change to either mapping has to be made in
        /// both places to keep the results identical.
        /// </summary>
        internal IOrderProductItem CreateFrom(IProductOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null) return null;

            IxteMex.Api.Data.Entity cached;
            if (this.cache.TryGetValue(source.Id, out cached))
                return (IOrderProductItem)cached;

            var result = new OrderProductItem(source.Id);
            this.cache.Add(result.Id, result);
            result.Product = this.CreateFrom(source.Dish);
            result.ProductCustomName = source.DishCustomName;
            result.Price = orderPrices[source].Price;
            result.Cost = orderPrices[source].Cost;
            result.OpenPrice = source.OpenPrice;
            result.IsPricePredefined = source.PredefinedPrice != null || source.OpenPrice != null;
            result.CommodityMark = source.CommodityMark?.MarkBarcode;
            result.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            result.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
            result.AssignedModifiers = source.ChoiceBindingEntries.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
            result.AvailableSimpleModifiers = source.FixedSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
            result.AvailableGroupModifiers = source.FixedGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
            result.Amount = source.GetAmount();
            result.CookingStartTime = source.CookingStartTime;
            result.CookingFinishTime = source.CookingFinishTime;
            result.CookingTime = source.CookingRequiredTime;
            result.ServeTime = source.ServeTime;
            result.Comment = this.CreateFrom(source.Comment);
            result.Course = (OrderItemCourse)source.Course;
            result.Size = this.CreateFrom(source.ProductSize);
            result.Kitchen = this.CreateFrom(source.CookingPlace);
            // As in the other overloads, this throws unless the order has exactly one guest with
            // this guest id.
            result.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            result.PrintTime = source.PrintTime;
            result.Status = source.CalculateOrderItemStatus();
            result.Deleted = source.IsDeleted();
            result.DeletionMethod = this.CreateFrom(source.DeletionMethod);
            result.Waiter = this.CreateFrom(source.Waiter);
            return result;
        }

        /// <summary>
        /// Maps a time-paid service item. Its pricing differs from products, and it carries a time
        /// limit, a rate schedule and elapsed periods instead of modifiers.
        /// </summary>
        internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null) return null;

            IxteMex.Api.Data.Entity cached;
            if (this.cache.TryGetValue(source.Id, out cached))
                return (IOrderServiceItem)cached;

            var result = new OrderServiceItem(source.Id);
            this.cache.Add(result.Id, result);
            result.Service = this.CreateFrom(source.Dish);
            result.ServiceCustomName = source.DishCustomName;
            // Price is the price per duration step, not the price table entry. Cost is computed
            // from the price table together with the item's children.
            result.Price = source.GetPricePerDurationStep(orderPrices);
            result.Cost = source.CalculateCostWithChildren(orderPrices);
            // The remaining limit cost is the price table's cost entry for the service item
            // itself. It can therefore differ from Cost above, which includes children.
            result.RemainingLimitCost = orderPrices[source].Cost;
            result.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            result.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
            result.TimeLimit = source.TimeLimit;
            result.IsStarted = source.IsStarted();
            // The rate schedule is converted by an extension that receives this projector.
            // Anything it projects through the projector goes through the same cache.
            result.RateSchedule = source.RateSchedule.ToApi(this);
            // Periods receive only the price table. They have no discount, tax or guest data of
            // their own.
            result.Periods = source.RateScheduleEntries.Select(item => this.CreateFrom(item, orderPrices)).ToList();
            result.Kitchen = this.CreateFrom(source.CookingPlace);
            result.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            result.PrintTime = source.PrintTime;
            result.Status = source.CalculateOrderItemStatus();
            result.Deleted = source.IsDeleted();
            result.DeletionMethod = this.CreateFrom(source.DeletionMethod);
            result.Waiter = this.CreateFrom(source.Waiter);

            return result;
        }

        /// <summary>
        /// Maps one rate schedule entry of a service item. Only the price table is needed, because
        /// a period carries no discounts, taxes, guest, status or deletion data.
        /// </summary>
        internal IOrderServiceItemPeriod CreateFrom(IRateScheduleEntry source, IOrderPrices orderPrices)
        {
            if (source == null) return null;

            IxteMex.Api.Data.Entity cached;
            if (this.cache.TryGetValue(source.Id, out cached))
                return (IOrderServiceItemPeriod)cached;

            var result = new OrderServiceItemPeriod(source.Id);
            this.cache.Add(result.Id, result);
            result.Service = this.CreateFrom(source.Dish);
            result.ServiceCustomName = source.DishCustomName;
            // Price and cost come from the price table entry for this period. ElapsedTime records
            // how much of the period's time has passed.
            result.Price = orderPrices[source].Price;
            result.Cost = orderPrices[source].Cost;
            result.ElapsedTime = source.ElapsedTime;
            return result;
        }
    }
}
