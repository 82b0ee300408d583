// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V9Preview2.Data
{
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Common;
    using IxteMex.Api.Data;
    using IxteMex.Api.Data.Orders;
    using IxteMex.Api.V9Preview2.Data.Orders;
    using IxteMex.Api.V9Preview2.Extensions;

    using IRemovedOrderItem = IxteMex.Api.Data.Orders.IRemovedOrderItem;
    using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
    using IDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;
    using RemovedOrderItem = IxteMex.Api.V9Preview2.Data.Orders.RemovedOrderItem;
    using OrderModifierItem = IxteMex.Api.V9Preview2.Data.Orders.OrderModifierItem;
    using OrderCompoundItemComponent = IxteMex.Api.V9Preview2.Data.Orders.OrderCompoundItemComponent;
    using OrderCompoundItem = IxteMex.Api.V9Preview2.Data.Orders.OrderCompoundItem;
    using IOrderCompoundItem = IxteMex.Api.Data.Orders.IOrderCompoundItem;
    using IOrderCompoundItemComponent = IxteMex.Api.Data.Orders.IOrderCompoundItemComponent;
    using IOrderModifierItem = IxteMex.Api.Data.Orders.IOrderModifierItem;
    using IFixedChildModifier = IxteMex.Api.Data.Orders.IFixedChildModifier;
    using IFixedGroupModifier = IxteMex.Api.Data.Orders.IFixedGroupModifier;

    using IFixedSimpleModifier = IxteMex.Api.Data.Orders.IFixedSimpleModifier;

    internal sealed partial class Projector
    {
        /// <summary>
        /// Turns cash-server order entities into API order objects: compound items with a primary
        /// and secondary component, their modifier entries, fixed modifier bindings, removed items
        /// and discounts. The compound-item overload is the entry point here; it projects both
        /// components, and each component projects its own modifiers, passing down the order, the
        /// price table and the applied discounts. Compound items, components and modifier items are
        /// memoized in the shared cache keyed by source Id, while fixed modifiers, removed items
        /// and discounts are built anew on every call. Every overload returns null when given a
        /// null source.
        /// </summary>
        internal IOrderCompoundItem CreateFrom(
            ICompoundOrderItem source,
            IBaseOrderEntity sourceOrder,
            IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts)
        {
            if (source == null)
            {
                return null;
            }

            Entity cached;
            // A cached entity with this Id is returned as is, so repeated projection of one order
            // item yields one shared instance; if the cached entity is of another type, the cast
            // throws InvalidCastException.
            if (cache.TryGetValue(source.Id, out cached))
            {
                return (IOrderCompoundItem) cached;
            }

            var result = new OrderCompoundItem(source.Id);
            // The new item is cached before its properties are filled, so a nested call that
            // reaches the same Id during this method gets this instance instead of a second one.
            cache.Add(result.Id, result);

            result.Template = CreateFrom(source.ModifierSchema);
            // The size comes from the compound item, not from each component, so both components
            // and all common modifiers compute food value against that one size; it is re-read
            // from the source on every call.
            result.PrimaryComponent = CreateFrom(source.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts);
            result.SecondaryComponent = CreateFrom(source.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts);
            // Common modifiers go through the same cached modifier overload as per-component
            // modifiers, so a modifier entry seen in both places is projected once.
            result.CommonModifiers = source.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts)).ToList();
            // Fixed bindings describe which modifiers may be chosen, as opposed to
            // CommonModifiers, which holds entries actually ordered; they are not cached, so each
            // call gives fresh objects.
            result.AvailableCommonSimpleModifiers = source.FixedCommonSimpleModifiers.Select(item => CreateFrom(item)).ToList();
            result.AvailableCommonGroupModifiers = source.FixedCommonGroupModifiers.Select(item => CreateFrom(item)).ToList();

            result.AvailableComponentSimpleModifiers = source.FixedSplittableSimpleModifiers.Select(item => CreateFrom(item)).ToList();
            result.AvailableComponentGroupModifiers = source.FixedSplittableGroupModifiers.Select(item => CreateFrom(item)).ToList();

            result.Amount = source.GetAmount();
            result.CookingStartTime = source.CookingStartTime;
            result.CookingFinishTime = source.CookingFinishTime;
            result.CookingTime = source.CookingRequiredTime;
            result.ServeTime = source.DeliverTime;
            result.Comment = CreateFrom(source.Comment);
            // This is a plain enum cast; the numeric value of the source course is carried over
            // unchanged.
            result.Course = (OrderItemCourse) source.Course;
            result.Size = CreateFrom(source.ProductSize);
            result.Kitchen = CreateFrom(source.CookingPlace);
            // Single throws if the order has no guest with the item's GuestId, or more than one.
            result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            result.PrintTime = source.PrintTime;
            result.Status = source.CalculateOrderItemStatus();
            result.Deleted = source.IsDeleted();
            result.DeletionMethod = CreateFrom(source.DeletionMethod);
            result.Waiter = CreateFrom(source.Waiter);

            return result;
        }

        internal IOrderCompoundItemComponent CreateFrom(
            ICompoundItemComponent source,
            IProductSize size,
            IBaseOrderEntity sourceOrder,
            IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts)
        {
            if (source == null)
            {
                return null;
            }
            Entity cached;
            // The same Id-keyed cache shared with compound and modifier items is used here, so a
            // component projected once is reused by every later lookup.
            if (cache.TryGetValue(source.Id, out cached))
            {
                return (IOrderCompoundItemComponent) cached;
            }

            var result = new OrderCompoundItemComponent(source.Id);
            cache.Add(result.Id, result);

            // Dish, price and food value all come from the component itself, while size is
            // supplied by the calling compound item.
            result.Product = CreateFrom(source.Dish);
            result.ProductCustomName = source.DishCustomName;
            // Price, Cost and TaxPercent all come from the same orderPrices entry for this
            // component, so they stay consistent with the ResultSum calculation that receives the
            // same table.
            result.Price = orderPrices[source].Price;
            // Only a non-null PredefinedPrice sets this flag; the price shown still comes from
            // orderPrices.
            result.IsPricePredefined = source.PredefinedPrice != null;
            result.Cost = orderPrices[source].Cost;
            result.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            // TaxPercent is null when the price entry has no tax category.
            result.TaxPercent = orderPrices[source].TaxCategory?.VatPercent;
            // Each modifier receives the size passed into this method, not one looked up per
            // modifier.
            result.Modifiers = source.Modifiers.Select(item => CreateFrom(item, size, sourceOrder, orderPrices, orderDiscounts)).ToList();
            result.FoodValue = source.Dish.TryGetFoodValue(size, false).ToApiFoodValue();

            return result;
        }

        internal IFixedSimpleModifier CreateFrom(IFixedSimpleChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }

            // Rank of the binding becomes MenuIndex; the remaining limits are copied one to one.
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

        internal IFixedGroupModifier CreateFrom(IFixedGroupChoiceBinding source)
        {
            if (source == null)
            {
                return null;
            }

            // Child bindings are projected one by one through the child overload, keeping their
            // order; a null child binding becomes a null entry in Items.
            return new FixedGroupModifier
            {
                ProductGroup = CreateFrom(source.ProductGroup),
                Items = source.ChildBindings.Select(item => CreateFrom(item)).ToList(),
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount
            };
        }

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

        internal IOrderModifierItem CreateFrom(
            IChoiceBindingEntry source,
            IProductSize size,
            IBaseOrderEntity sourceOrder,
            IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts)
        {
            if (source == null)
            {
                return null;
            }
            Entity cached;
            // Modifier entries share the same cache as items and components, so the cast throws if
            // the Id belongs to an entity of another type.
            if (cache.TryGetValue(source.Id, out cached))
            {
                return (IOrderModifierItem)cached;
            }

            var result = new OrderModifierItem(source.Id);
            cache.Add(result.Id, result);

            result.Product = CreateFrom(source.Dish);
            result.ProductCustomName = source.DishCustomName;
            // The group comes from the entry's ParentGroupModifer; a null group here depends on
            // how that overload treats null.
            result.ProductGroup = CreateFrom(source.ParentGroupModifer);
            result.Amount = source.Amount;
            // PayableAmount is read from the price table, while Amount is the entry's own amount,
            // so the two can differ.
            result.PayableAmount = orderPrices[source].PayableAmount;
            result.Price = orderPrices[source].Price;
            result.IsPricePredefined = source.PredefinedPrice != null;
            result.Cost = orderPrices[source].Cost;
            result.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            result.TaxPercent = orderPrices[source].TaxCategory?.VatPercent;
            result.Deleted = source.IsDeleted();
            result.DeletionMethod = CreateFrom(source.DeletionMethod);
            result.Kitchen = CreateFrom(source.GetCookingPlace());
            // IsSeparate is the inverse of cooking with the main dish: an entry cooked with the
            // main dish gives false.
            result.IsSeparate = !source.GetCookWithMainDish();
            result.AmountIndependentOfParentAmount = source.IsAmountIndependentOfParentAmount();            
            // Modifiers pass true where components pass false as the second argument to
            // TryGetFoodValue, with the same size.
            result.FoodValue = source.Dish.TryGetFoodValue(size, true).ToApiFoodValue();

            return result;
        }

        internal IRemovedOrderItem CreateFrom(Brarovo.CashServer.Services.Data.Orders.IRemovedOrderItem source)
        {
            if (source == null)
            {
                return null;
            }

            // Removed items are not cached; the Id is taken from RemovedOrderItemId, and Comment
            // is copied as a plain value rather than projected like an order item's comment.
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
                CookingPlaceType = CreateFrom(source.CookingPlaceType),
                CookingPlace = CreateFrom(source.CookingPlace),
                Comment = source.Comment,
                Size = CreateFrom(source.ProductSize),
                ParentId = source.ParentId
            };
        }

        internal IxteMex.Api.Data.Orders.IDiscountItem CreateFrom(IDiscountItem source, IBaseOrder order)
        {
            if (source == null)
            {
                return null;
            }

            // The order is passed through so the discount's payment item can be projected against
            // it; a discount without a payment item yields whatever the payment overload returns
            // for null.
            return new DiscountItem
            {
                DiscountType = CreateFrom(source.Type),
                IsSelectivelyApplied = source.IsSelectivelyApplied(),
                DiscountPaymentItem = CreateFrom(source.TryGetDiscountPaymentItem(), order)
            };
        }

        internal IxteMex.Api.Data.Orders.IAppliedDiscountItem CreateFrom(IAppliedDiscountItem source, IBaseOrder order)
        {
            if (source == null)
            {
                return null;
            }

            // The inner discount is projected with the same order; the per-item sums come from
            // GetNonZeroDiscountSumsByOrderEntry, which by its name keeps only non-zero sums, so
            // DiscountSumByOrderItemId need not list every item in the order.
            return new AppliedDiscountItem
            {
                Discount = CreateFrom(source.Discount, order),
                DiscountSum = source.GetDiscountSum(),
                DiscountSumByOrderItemId = source.GetNonZeroDiscountSumsByOrderEntry(),
                IsRounding = source.IsRoundDiscount()
            };
        }
    }
}
