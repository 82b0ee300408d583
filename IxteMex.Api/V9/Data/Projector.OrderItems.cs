/*
 * Converts cash-server order items (cooking items, product items and time-paid service items) into
 * API order item objects. Each CreateFrom overload returns null for a null source and first looks
 * the item id up in the shared cache, returning the object already built for it. Otherwise it
 * creates the result and registers it in the cache before filling any field, so nested mappings
 * that reach the same id get this instance. Prices, costs, sums and tax percents come from the
 * order's price, discount and tax collections passed down through every nested call, and the
 * order's guest list must hold exactly one guest with the item's guest id.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.V9.Data.Orders;
using IxteMex.Api.V9.Extensions;
using Services = Brarovo.CashServer.Services;

namespace IxteMex.Api.V9.Data {
    internal sealed partial class Projector
    {
        /// <summary>
        /// Dispatches on the runtime type of the source: product items take the first branch and
        /// every other cooking item is treated as a compound item.
        /// </summary>
        internal IOrderCookingItem CreateFrom(ICookingOrderItem source, IBaseOrderEntity sourceOrder,
            Services.Data.PriceList.IOrderPrices orderPrices,
            System.Collections.Generic.IReadOnlyCollection<Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts,
            Services.Data.PriceList.IOrderTaxes orderTaxes) {
            if (source == null) return null;

            // The cache is keyed only by id, so the cast assumes this id was cached as a cooking
            // item; an object of another API type under the same id makes the cast throw
            // InvalidCastException.
            if (cache.TryGetValue(source.Id, out var existed))
                return (IOrderCookingItem)existed;

            switch (source) {
                case IProductOrderItem orderProductItem: {
                    var result = new OrderProductItem(orderProductItem.Id);
                    // Cached before the fields are set because the nested CreateFrom calls below
                    // may reach this id again; cache.Add throws on a duplicate key, which the
                    // lookup above rules out unless a nested call adds the same id first.
                    cache.Add(result.Id, result);

                    result.Product = this.CreateFrom(orderProductItem.Dish);
                    result.ProductCustomName = orderProductItem.DishCustomName;
                    // Price and cost are read from the order's price table indexed by this item,
                    // not from the item itself.
                    result.Price = orderPrices[orderProductItem].Price;
                    result.Cost = orderPrices[orderProductItem].Cost;
                    result.OpenPrice = orderProductItem.OpenPrice;
                    // True if either price source is set; for example, an open price of 150 with
                    // no predefined price gives true, and both null gives false.
                    result.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
                    result.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
                    result.Codes = orderProductItem.CodesConvertToApi();
                    // The result sum is computed against the whole order, so discounts and taxes
                    // that depend on other items are included.
                    result.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                    // Stays null when the item has no tax category.
                    result.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
                    // Each assigned modifier is mapped with this item's size and the same order
                    // price, discount and tax data; ToList builds the list now rather than on
                    // later enumeration.
                    result.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
                    result.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(CreateFrom).ToList();
                    result.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(CreateFrom).ToList();
                    // Food value is taken from the dish for this item's size and then converted to
                    // the API form.
                    result.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize()).ToApiFoodValue();
                    result.Amount = orderProductItem.GetAmount();

                    result.CookingStartTime = orderProductItem.CookingStartTime;
                    result.CookingFinishTime = orderProductItem.CookingFinishTime;
                    result.CookingTime = orderProductItem.CookingRequiredTime;
                    result.ServeTime = orderProductItem.ServeTime;
                    result.Comment = this.CreateFrom(orderProductItem.Comment);
                    // The course is converted by its underlying numeric value, so the two enums
                    // must keep matching values.
                    result.Course = (OrderItemCourse)orderProductItem.Course;
                    result.Size = CreateFrom(orderProductItem.ProductSize);

                    result.Kitchen = CreateFrom(orderProductItem.CookingPlace);
                    // Single throws if the order has no guest with this id or has more than one.
                    result.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
                    result.PrintTime = orderProductItem.PrintTime;
                    // The status is derived from the item's state rather than copied from a stored
                    // field.
                    result.Status = orderProductItem.CalculateOrderItemStatus();

                    result.Deleted = orderProductItem.IsDeleted();
                    result.DeletionMethod = CreateFrom(orderProductItem.DeletionMethod);

                    result.Waiter = CreateFrom(orderProductItem.Waiter);
                    return result;
                }
                default: {
                    // Throws InvalidCastException if the source is neither a product nor a
                    // compound item.
                    var orderCompoundItem = (ICompoundOrderItem)source;
                    var result = new OrderCompoundItem(orderCompoundItem.Id);
                    cache.Add(result.Id, result);

                    result.Template = this.CreateFrom(orderCompoundItem.ModifierSchema);
                    // Both components are mapped with the compound item's size and the same order
                    // data; going through the cache, a component id already mapped returns the
                    // existing object.
                    result.PrimaryComponent = this.CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                    result.SecondaryComponent = this.CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);

                    // Common modifiers are mapped with the compound item's size and the same order
                    // price, discount and tax data.
                    result.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
                    // The fixed modifier lists are mapped without size or price data, using the
                    // single-argument CreateFrom overloads as method groups.
                    result.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();
                    result.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(CreateFrom).ToList();
                    result.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();
                    result.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();

                    result.Amount = orderCompoundItem.GetAmount();

                    result.CookingStartTime = orderCompoundItem.CookingStartTime;
                    result.CookingFinishTime = orderCompoundItem.CookingFinishTime;
                    result.CookingTime = orderCompoundItem.CookingRequiredTime;
                    result.ServeTime = orderCompoundItem.ServeTime;
                    result.Comment = this.CreateFrom(orderCompoundItem.Comment);
                    result.Course = (OrderItemCourse)(orderCompoundItem.Course);
                    result.Size = CreateFrom(orderCompoundItem.ProductSize);

                    result.Kitchen = CreateFrom(orderCompoundItem.CookingPlace);
                    // Single throws if the order has no guest with this id or has more than one.
                    result.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
                    result.PrintTime = orderCompoundItem.PrintTime;
                    result.Status = orderCompoundItem.CalculateOrderItemStatus();

                    result.Deleted = orderCompoundItem.IsDeleted();
                    result.DeletionMethod = CreateFrom(orderCompoundItem.DeletionMethod);

                    result.Waiter = CreateFrom(orderCompoundItem.Waiter);
                    return result;
                }
            }
        }

        /// <summary>
        /// Repeats the product branch of the cooking-item overload for callers holding a product
        /// item; both use the same cache, so a product already mapped under this id by either path
        /// is returned instead of being rebuilt.
        /// </summary>
        internal IOrderProductItem CreateFrom(IProductOrderItem source, IBaseOrderEntity sourceOrder,
            Services.Data.PriceList.IOrderPrices orderPrices,
            System.Collections.Generic.IReadOnlyCollection<Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts,
            Services.Data.PriceList.IOrderTaxes orderTaxes) {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var existed))
                return (IOrderProductItem)existed;

            var orderProductItem = source;

            var result = new OrderProductItem(orderProductItem.Id);
            // Registered before the fields are set so that nested mappings of modifiers reaching
            // this id get this instance.
            cache.Add(result.Id, result);

            result.Product = this.CreateFrom(orderProductItem.Dish);
            result.ProductCustomName = orderProductItem.DishCustomName;
            result.Price = orderPrices[orderProductItem].Price;
            result.Cost = orderPrices[orderProductItem].Cost;
            result.OpenPrice = orderProductItem.OpenPrice;
            result.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
            result.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
            result.Codes = orderProductItem.CodesConvertToApi();
            result.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            result.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
            // Each assigned modifier is mapped with this item's size and the same order data.
            result.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
            result.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(CreateFrom).ToList();
            result.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(CreateFrom).ToList();
            result.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize()).ToApiFoodValue();
            result.Amount = orderProductItem.GetAmount();

            result.CookingStartTime = orderProductItem.CookingStartTime;
            result.CookingFinishTime = orderProductItem.CookingFinishTime;
            result.CookingTime = orderProductItem.CookingRequiredTime;
            result.ServeTime = orderProductItem.ServeTime;
            result.Comment = this.CreateFrom(orderProductItem.Comment);
            result.Course = (OrderItemCourse)orderProductItem.Course;
            result.Size = CreateFrom(orderProductItem.ProductSize);

            result.Kitchen = CreateFrom(orderProductItem.CookingPlace);
            // Single throws if the order has no guest with this id or has more than one.
            result.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
            result.PrintTime = orderProductItem.PrintTime;
            result.Status = orderProductItem.CalculateOrderItemStatus();

            result.Deleted = orderProductItem.IsDeleted();
            result.DeletionMethod = CreateFrom(orderProductItem.DeletionMethod);

            result.Waiter = CreateFrom(orderProductItem.Waiter);
            return result;
        }

        /// <summary>
        /// Maps a time-paid service item, whose price is per duration step and whose periods come
        /// from its rate schedule entries.
        /// </summary>
        internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem source, IBaseOrderEntity sourceOrder,
            Services.Data.PriceList.IOrderPrices orderPrices,
            System.Collections.Generic.IReadOnlyCollection<Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts,
            Services.Data.PriceList.IOrderTaxes orderTaxes) {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var existed))
                return (IOrderServiceItem)existed;

            var orderServiceItem = source;

            var result = new OrderServiceItem(orderServiceItem.Id);
            // Registered before the fields are set so that nested mappings that reach this id get
            // this instance.
            cache.Add(result.Id, result);

            result.Service = this.CreateFrom(orderServiceItem.Dish);
            result.ServiceCustomName = orderServiceItem.DishCustomName;
            // Price is the rate per duration step, while Cost includes child items; both are
            // derived through extensions over the order's price table.
            result.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
            result.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
            // The remaining limit cost is the cost the price table holds for this item alone,
            // without the children counted in Cost.
            result.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
            // The result sum is computed against the whole order, so discounts and taxes that
            // depend on other items are included.
            result.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            result.TaxPercent = orderTaxes[orderServiceItem].TaxCategory?.VatPercent;
            result.TimeLimit = orderServiceItem.TimeLimit;
            result.IsStarted = orderServiceItem.IsStarted();
            // The projector itself is passed so nested objects of the schedule go through the same
            // cache.
            result.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
            // Each rate schedule entry is mapped with only the price table; discounts and taxes
            // are not passed down.
            result.Periods = orderServiceItem.RateScheduleEntries.Select(item => CreateFrom(item, orderPrices)).ToList();

            result.Kitchen = CreateFrom(orderServiceItem.CookingPlace);
            // Single throws if the order has no guest with this id or has more than one.
            result.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
            result.PrintTime = orderServiceItem.PrintTime;
            result.Status = orderServiceItem.CalculateOrderItemStatus();

            result.Deleted = orderServiceItem.IsDeleted();
            result.DeletionMethod = CreateFrom(orderServiceItem.DeletionMethod);

            // The waiter is mapped last; the finished object is returned and stays in the cache
            // under its id.
            result.Waiter = CreateFrom(orderServiceItem.Waiter);
            return result;
        }
    }
}
