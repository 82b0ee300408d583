/*
 * Converts cash-server order data into the API's V8 order objects: compound items, their
 * components and modifiers, fixed modifier bindings, removed items and discounts. Compound items,
 * components and modifier items are memoized in the shared cache by source Id. Each of these
 * methods checks the cache first, then creates the object and registers it before filling any
 * property, so a repeated Id yields the same instance. The order, its prices, applied discounts
 * and taxes are passed unchanged from compound item to components to modifiers, so each level can
 * look up its own price, tax and result sum. Every method returns null for a null source.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.Extensions;
    using IxteMexApiV8::IxteMex.Api.Data.Orders;
    using IxteMex.Api.V8.Data.Orders;
    using IxteMex.Api.V8.Extensions;

    internal sealed partial class Projector
    {
        /// <summary>
        /// Builds the API view of a compound order item, which can have two components, plus the
        /// modifier options and cooking, guest and deletion details.
        /// </summary>
        internal IOrderCompoundItem CreateFrom(ICompoundOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }

            IxteMex.Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                // The cast throws InvalidCastException if the cache holds an entity of another
                // kind under the same Id.
                return (IOrderCompoundItem)entity;
            }

            var i = new OrderCompoundItem(source.Id);
            // Registered before its properties are built, so any later request for this Id during
            // the nested CreateFrom calls gets this instance instead of a second one.
            this.cache.Add(i.Id, i);
            i.Template = this.CreateFrom(source.ModifierSchema);
            i.PrimaryComponent = this.CreateFrom(source.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            i.SecondaryComponent = this.CreateFrom(source.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            // Common modifiers are actual order entries and go through the cached overload that
            // takes prices, discounts and taxes.
            i.CommonModifiers = source.CommonModifiers.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
            // The four Available* lists come from the fixed bindings of the item's schema. Those
            // overloads are not cached, so each call builds new objects.
            i.AvailableCommonSimpleModifiers = source.FixedCommonSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
            i.AvailableCommonGroupModifiers = source.FixedCommonGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
            i.AvailableComponentSimpleModifiers = source.FixedSplittableSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
            i.AvailableComponentGroupModifiers = source.FixedSplittableGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
            i.Amount = source.GetAmount();
            i.CookingStartTime = source.CookingStartTime;
            i.CookingFinishTime = source.CookingFinishTime;
            i.CookingTime = source.CookingRequiredTime;
            i.ServeTime = source.ServeTime;
            i.Comment = this.CreateFrom(source.Comment);
            // The cast keeps the numeric value, so the mapping holds only while both course enums
            // use the same underlying numbers.
            i.Course = (OrderItemCourse)source.Course;
            i.Size = this.CreateFrom(source.ProductSize);
            i.Kitchen = this.CreateFrom(source.CookingPlace);
            // Single throws InvalidOperationException unless exactly one guest of the order has
            // the item's GuestId.
            i.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            i.PrintTime = source.PrintTime;
            // Status and Deleted are computed by extension methods rather than copied from a
            // stored field.
            i.Status = source.CalculateOrderItemStatus();
            i.Deleted = source.IsDeleted();
            i.DeletionMethod = this.CreateFrom(source.DeletionMethod);
            i.Waiter = this.CreateFrom(source.Waiter);
            return i;
        }

        /// <summary>
        /// Builds one component of a compound item. Its price, cost and tax come from the
        /// order-wide lookups keyed by the component itself.
        /// </summary>
        internal IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }

            IxteMex.Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (IOrderCompoundItemComponent)entity;
            }

            var i = new OrderCompoundItemComponent(source.Id);
            this.cache.Add(i.Id, i);
            i.Product = this.CreateFrom(source.Dish);
            i.ProductCustomName = source.DishCustomName;
            i.Price = orderPrices[source].Price;
            // True whenever a predefined price is set, whatever its value. Price itself still
            // comes from orderPrices.
            i.IsPricePredefined = source.PredefinedPrice != null;
            i.Cost = orderPrices[source].Cost;
            i.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            // TaxPercent is null when the component has no tax category, rather than zero.
            i.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
            // Modifiers of a component use the same cached modifier overload as the common
            // modifiers, so a shared entry resolves to one object.
            i.Modifiers = source.Modifiers.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
            return i;
        }

        /// <summary>
        /// Maps a fixed simple modifier binding, copying its amount limits and taking MenuIndex
        /// from Rank. A new object is built on every call.
        /// </summary>
        internal IFixedSimpleModifier CreateFrom(IFixedSimpleChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }

            return new FixedSimpleModifier
            {
                Product = this.CreateFrom(source.Product),
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
                DefaultAmount = source.DefaultAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount,
                AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
                MenuIndex = source.Rank
            };
        }

        /// <summary>
        /// Maps a group binding. Its child bindings are mapped one by one through the child
        /// overload below, keeping their order.
        /// </summary>
        internal IFixedGroupModifier CreateFrom(IFixedGroupChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }

            return new FixedGroupModifier
            {
                ProductGroup = this.CreateFrom(source.ProductGroup),
                Items = source.ChildBindings.Select(item => this.CreateFrom(item)).ToList(),
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount
            };
        }

        /// <summary>
        /// Maps a child binding of a group, including whether it is hidden at its default amount.
        /// This object is not cached either.
        /// </summary>
        internal IFixedChildModifier CreateFrom(IFixedChildChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }

            return new FixedChildModifier
            {
                Product = this.CreateFrom(source.Product),
                DefaultAmount = source.DefaultAmount,
                HideIfDefaultAmount = source.HideIfDefaultAmount,
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount,
                AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount
            };
        }

        /// <summary>
        /// Builds an ordered modifier entry. Payable amount, price and cost come from orderPrices,
        /// and the result sum is computed against the whole order's discounts and taxes.
        /// </summary>
        internal IOrderModifierItem CreateFrom(IChoiceBindingEntry source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
            if (source == null)
            {
                return null;
            }

            IxteMex.Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (IOrderModifierItem)entity;
            }

            var i = new OrderModifierItem(source.Id);
            this.cache.Add(i.Id, i);
            i.Product = this.CreateFrom(source.Dish);
            i.ProductCustomName = source.DishCustomName;
            // ProductGroup is set from the entry's parent group modifier and may be null for a
            // simple modifier, if the group overload keeps the null guard used throughout this
            // class.
            i.ProductGroup = this.CreateFrom(source.ParentGroupModifer);
            i.Amount = source.Amount;
            i.PayableAmount = orderPrices[source].PayableAmount;
            i.Price = orderPrices[source].Price;
            i.IsPricePredefined = source.PredefinedPrice != null;
            i.Cost = orderPrices[source].Cost;
            i.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
            i.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
            i.Deleted = source.IsDeleted();
            i.DeletionMethod = this.CreateFrom(source.DeletionMethod);
            i.Kitchen = this.CreateFrom(source.GetCookingPlace());
            // Inverts the cook-with-main-dish flag: IsSeparate is true when the modifier is not
            // cooked with its main dish.
            i.IsSeparate = !source.GetCookWithMainDish();
            i.AmountIndependentOfParentAmount = source.IsAmountIndependentOfParentAmount();
            return i;
        }

        /// <summary>
        /// Maps a removed order item without the cache. Price, cost and VAT are taken from the
        /// removed item's own fields instead of the order-wide price and tax lookups.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovedOrderItem CreateFrom(Brarovo.CashServer.Services.Data.Orders.IRemovedOrderItem source)
        {
            if (source == null)
            {
                return null;
            }

            return new RemovedOrderItem
            {
                Id = source.RemovedOrderItemId,
                Product = this.CreateFrom(source.Dish),
                ProductCustomName = source.DishCustomName,
                Price = source.Price,
                Amount = source.Amount,
                Cost = source.Cost,
                Waiter = this.CreateFrom(source.Waiter),
                TaxPercent = source.VatPercent,
                CookingPlaceType = this.CreateFrom(source.CookingPlaceType),
                CookingPlace = this.CreateFrom(source.CookingPlace),
                Comment = source.Comment,
                Size = this.CreateFrom(source.ProductSize),
                ParentId = source.ParentId
            };
        }

        /// <summary>
        /// Maps a discount definition. The order is needed only to project the discount's payment
        /// item, if one is found.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountItem CreateFrom(Brarovo.CashServer.Services.Data.Discounts.IDiscountItem source, IBaseOrder order)
        {
            if (source == null)
            {
                return null;
            }

            return new DiscountItem
            {
                DiscountType = this.CreateFrom(source.Type),
                IsSelectivelyApplied = source.IsSelectivelyApplied(),
                DiscountPaymentItem = this.CreateFrom(source.TryGetDiscountPaymentItem(), order)
            };
        }

        /// <summary>
        /// Maps a discount applied to an order, with its total and its split across order items.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IAppliedDiscountItem CreateFrom(Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem source, IBaseOrder order)
        {
            if (source == null)
            {
                return null;
            }

            return new AppliedDiscountItem
            {
                Discount = this.CreateFrom(source.Discount, order),
                DiscountSum = source.GetDiscountSum(),
                DiscountSumByOrderItemId = source.GetNonZeroDiscountSumsByOrderEntry(),
                IsRounding = source.IsRoundDiscount()
            };
        }
    }
}
