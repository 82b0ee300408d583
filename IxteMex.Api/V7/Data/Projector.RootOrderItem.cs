/*
 * Converts one root item of an order into its API object: a product item, a compound item, or a
 * time-paid service item. A shared cache keyed by item id is checked first, and each new object is
 * added to it before its fields are filled, so nested conversions that meet the same id get that
 * object back. The order's price, discount and tax lookups come in as arguments. They are passed
 * on to nested item conversions and to the result-sum calculations. Menu, guest, waiter and other
 * reference data are converted through the projector's other CreateFrom overloads.
 */
extern alias IxteMexApiV7;
#pragma warning disable 612,618
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V7.Extensions;


namespace IxteMex.Api.V7.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Returns null for a null source; otherwise returns the cached object for the item's id or
        /// builds a new one, whose type depends on the source's runtime type.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem CreateFrom(IRootOrderItem source, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }

            IxteMex.Api.Data.Entity entity;
            // On a cache hit, nothing is rebuilt or refreshed from the source. The explicit cast
            // throws InvalidCastException if the entity cached under this id is not an
            // IOrderRootItem.
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem)entity;
            }

            if (source is IProductOrderItem)
            {
                var orderProductItem = (IProductOrderItem)source;

                var apiObject = new IxteMex.Api.V7.Data.Orders.OrderProductItem(orderProductItem.Id);
                // The object is registered before its nested parts are converted, so any recursive
                // call for this id returns this object while it is still being filled.
                this.cache.Add(apiObject.Id, apiObject);

                apiObject.Product = this.CreateFrom(orderProductItem.Dish);
                apiObject.ProductCustomName = orderProductItem.DishCustomName;
                // Price and cost are looked up per item in the order's price table, not read from
                // the item itself.
                apiObject.Price = orderPrices[orderProductItem].Price;
                apiObject.Cost = orderPrices[orderProductItem].Cost;
                apiObject.OpenPrice = orderProductItem.OpenPrice;
                // True when either price has a value. For example, an open price of 5 with no
                // predefined price gives true; with both null it gives false.
                apiObject.IsPricePredefined = orderProductItem.PredefinedPrice.HasValue || orderProductItem.OpenPrice.HasValue;
                apiObject.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                // The tax percent stays null when the item's tax entry has no tax category.
                apiObject.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
                // Assigned modifiers are converted with the full order context, so they get
                // prices, discounts and taxes. The available modifiers below use the
                // single-argument overloads and get none of these.
                apiObject.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
                apiObject.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
                apiObject.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(item => this.CreateFrom(item)).ToList();

                apiObject.Amount = orderProductItem.GetAmount();
                apiObject.CookingStartTime = orderProductItem.CookingStartTime;
                apiObject.CookingFinishTime = orderProductItem.CookingFinishTime;
                apiObject.CookingTime = orderProductItem.CookingRequiredTime;
                apiObject.ServeTime = orderProductItem.ServeTime;
                apiObject.Comment = this.CreateFrom(orderProductItem.Comment);
                apiObject.Course = orderProductItem.GetCourse();
                apiObject.Size = this.CreateFrom(orderProductItem.ProductSize);
                apiObject.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
                // Single throws unless exactly one guest in the order has the item's GuestId.
                // Every item must therefore belong to a guest of sourceOrder.
                apiObject.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
                apiObject.PrintTime = orderProductItem.PrintTime;
                apiObject.Status = orderProductItem.CalculateOrderItemStatus();
                apiObject.Deleted = orderProductItem.IsDeleted();
                apiObject.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
                apiObject.Waiter = this.CreateFrom(orderProductItem.Waiter);

                return apiObject;
            }

            if (source is ICompoundOrderItem)
            {
                var orderCompoundItem = (ICompoundOrderItem)source;

                var apiObject = new IxteMex.Api.V7.Data.Orders.OrderCompoundItem(orderCompoundItem.Id);
                this.cache.Add(apiObject.Id, apiObject);

                apiObject.Template = this.CreateFrom(orderCompoundItem.ModifierSchema);
                // Both components go back through this method, so each is checked against the
                // cache by its own id and registered there.
                apiObject.PrimaryComponent = this.CreateFrom(orderCompoundItem.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                apiObject.SecondaryComponent = this.CreateFrom(orderCompoundItem.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                apiObject.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
                apiObject.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
                apiObject.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
                apiObject.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
                apiObject.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
                // The amount comes from the compound item's own extension rather than from a sum
                // of its components.
                apiObject.Amount = CompoundOrderItemExtensions.GetAmount(orderCompoundItem);
                apiObject.CookingStartTime = orderCompoundItem.CookingStartTime;
                apiObject.CookingFinishTime = orderCompoundItem.CookingFinishTime;
                apiObject.CookingTime = orderCompoundItem.CookingRequiredTime;
                apiObject.ServeTime = orderCompoundItem.ServeTime;
                apiObject.Comment = this.CreateFrom(orderCompoundItem.Comment);
                apiObject.Course = orderCompoundItem.GetCourse();
                apiObject.Size = this.CreateFrom(orderCompoundItem.ProductSize);
                apiObject.Kitchen = this.CreateFrom(orderCompoundItem.CookingPlace);
                // As for product items, exactly one guest of the order must match, or Single
                // throws.
                apiObject.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
                apiObject.PrintTime = orderCompoundItem.PrintTime;
                apiObject.Status = orderCompoundItem.CalculateOrderItemStatus();
                apiObject.Deleted = orderCompoundItem.IsDeleted();
                apiObject.DeletionMethod = this.CreateFrom(orderCompoundItem.DeletionMethod);
                apiObject.Waiter = this.CreateFrom(orderCompoundItem.Waiter);

                return apiObject;
            }

            {
                // Any source that is neither a product nor a compound item ends up here. If it is
                // not an ITimePayServiceOrderItem, the cast throws InvalidCastException.
                var orderServiceItem = (ITimePayServiceOrderItem)source;

                var apiObject = new IxteMex.Api.V7.Data.Orders.OrderServiceItem(orderServiceItem.Id);
                this.cache.Add(apiObject.Id, apiObject);

                apiObject.Service = this.CreateFrom(orderServiceItem.Dish);
                apiObject.ServiceCustomName = orderServiceItem.DishCustomName;
                // Price is the rate for one duration step, and Cost includes the item's child
                // entries. RemainingLimitCost, set below, is only the item's own entry in the
                // price table.
                apiObject.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
                apiObject.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
                apiObject.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
                apiObject.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
                apiObject.TaxPercent = orderTaxes[orderServiceItem].TaxCategory?.VatPercent;
                apiObject.TimeLimit = orderServiceItem.TimeLimit;
                apiObject.IsStarted = orderServiceItem.IsStarted();
                // The rate schedule is converted through its ToApi extension, which is given this
                // projector.
                apiObject.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
                // Each schedule period is converted with the order's price table, so period prices
                // come from the same lookup as the item's.
                apiObject.Periods = orderServiceItem.RateScheduleEntries.Select(item => this.CreateFrom(item, orderPrices)).ToList();
                apiObject.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
                apiObject.PrintTime = orderServiceItem.PrintTime;
                apiObject.Status = orderServiceItem.CalculateOrderItemStatus();
                apiObject.Deleted = orderServiceItem.IsDeleted();
                apiObject.DeletionMethod = this.CreateFrom(orderServiceItem.DeletionMethod);
                apiObject.Waiter = this.CreateFrom(orderServiceItem.Waiter);

                return apiObject;
            }
        }
    }
}
