/*
 * Converts cash-server order data for compound items, their components, modifiers and discounts
 * into the V6 API's order objects. The compound-item overload fans out to the component and
 * modifier overloads and passes the same order, price table and applied discounts down, so each
 * priced entry reads its price, cost, result sum and tax percent from one shared context. Objects
 * with an Id go through the shared cache and are registered before their children are filled, so a
 * repeated Id returns the existing instance. Fixed modifier bindings and discount descriptions
 * have no Id and are built new on every call. Null input gives null.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Extensions;
using Entity = IxteMex.Api.Data.Entity;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using IDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;

namespace IxteMex.Api.V6.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Builds the API compound item, including both components and the common modifiers, from a
        /// cash-server compound entry. The order is needed to resolve the guest, and the prices and
        /// discounts are passed through to the priced children.
        /// </summary>
        internal IOrderCompoundItem CreateFrom(ICompoundOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity entity;
            // If the cache holds another entity type under this Id, the explicit cast throws
            // InvalidCastException instead of returning null.
            if (cache.TryGetValue(source.Id, out entity))
                return (IOrderCompoundItem)entity;

            // The new object is cached before any nested call runs, so a nested lookup of the same
            // Id gets this partly filled instance and does not build a second one.
            var result = new OrderCompoundItem(source.Id);
            cache.Add(result.Id, result);

            result.Template = CreateFrom(source.ModifierSchema);
            result.PrimaryComponent = CreateFrom(source.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts);
            result.SecondaryComponent = CreateFrom(source.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts);
            // ToList runs each lambda at once, so every modifier is projected and cached before
            // this method returns, using the same order, prices and discounts as the components.
            result.CommonModifiers = source.CommonModifiers.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
            // The four Available lists come from fixed bindings and go through the uncached
            // overloads, so each call makes new objects.
            result.AvailableCommonSimpleModifiers = source.FixedCommonSimpleModifiers.Select(item => CreateFrom(item)).ToList();
            result.AvailableCommonGroupModifiers = source.FixedCommonGroupModifiers.Select(item => CreateFrom(item)).ToList();
            result.AvailableComponentSimpleModifiers = source.FixedSplittableSimpleModifiers.Select(item => CreateFrom(item)).ToList();
            result.AvailableComponentGroupModifiers = source.FixedSplittableGroupModifiers.Select(item => CreateFrom(item)).ToList();
            result.Amount = source.GetAmount();
            result.CookingStartTime = source.CookingStartTime;
            result.CookingFinishTime = source.CookingFinishTime;
            result.CookingTime = source.CookingRequiredTime;
            result.ServeTime = source.ServeTime;
            result.Comment = CreateFrom(source.Comment);
            result.Course = source.GetCourse();
            result.Size = CreateFrom(source.ProductSize);
            result.Kitchen = CreateFrom(source.CookingPlace);
            // Single throws InvalidOperationException unless exactly one guest of the order
            // matches the item's GuestId. Zero or several matches both fail the whole projection.
            result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            result.PrintTime = source.PrintTime;
            result.Status = source.CalculateOrderItemStatus();
            result.Deleted = source.IsDeleted();
            result.DeletionMethod = CreateFrom(source.DeletionMethod);
            result.Waiter = CreateFrom(source.Waiter);
            return result;
        }

        /// <summary>
        /// A component takes its price and cost from the order price table, indexed by the
        /// component itself. It gets its result sum and tax from the same order and discounts as
        /// its parent.
        /// </summary>
        internal IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IOrderCompoundItemComponent)entity;

            var result = new OrderCompoundItemComponent(source.Id);
            cache.Add(result.Id, result);

            result.Product = CreateFrom(source.Dish);
            result.Price = orderPrices[source].Price;
            // Only marks whether a predefined price exists. The value used for Price still comes
            // from the price table.
            result.PricePredefined = source.PredefinedPrice.HasValue;
            result.Cost = orderPrices[source].Cost;
            result.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            // The tax table is requested again for every component and modifier, then indexed by
            // this entry. If the entry has no tax category, the null-conditional leaves TaxPercent
            // null.
            result.TaxPercent = Services.PriceList.CalculateOrGetFixedTaxInfos(sourceOrder, orderPrices, orderDiscounts)[source].TaxCategory?.VatPercent;
            result.Modifiers = source.Modifiers.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
            return result;
        }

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
            };
        }

        internal IFixedGroupModifier CreateFrom(IFixedGroupChoiceBinding source)
        {
            if (source == null)
                return null;

            // Child bindings go through the child-modifier overload, so the group's items and
            // their amount limits are rebuilt on each call.
            return new FixedGroupModifier
            {
                ProductGroup = CreateFrom(source.ProductGroup),
                Items = source.ChildBindings.Select(item => CreateFrom(item)).ToList(),
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
            };
        }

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
        /// Projects a modifier entry that has been chosen on an order item, with the same price,
        /// cost, result-sum and tax lookups as a component. It also carries deletion state and
        /// kitchen placement.
        /// </summary>
        internal IOrderModifierItem CreateFrom(IChoiceBindingEntry source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IOrderModifierItem)entity;

            var result = new OrderModifierItem(source.Id);
            cache.Add(result.Id, result);

            result.Product = CreateFrom(source.Dish);
            // The group comes from the entry's ParentGroupModifer property as named.
            result.ProductGroup = CreateFrom(source.ParentGroupModifer);
            result.Amount = source.Amount;
            result.Price = orderPrices[source].Price;
            result.PricePredefined = source.PredefinedPrice.HasValue;
            result.Cost = orderPrices[source].Cost;
            result.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            result.TaxPercent = Services.PriceList.CalculateOrGetFixedTaxInfos(sourceOrder, orderPrices, orderDiscounts)[source].TaxCategory?.VatPercent;
            result.Deleted = source.IsDeleted();
            result.DeletionMethod = CreateFrom(source.DeletionMethod);
            result.Kitchen = CreateFrom(source.GetCookingPlace());
            // The flag is inverted. A modifier cooked with the main dish gives IsSeparate false,
            // and one that is not cooked with it gives true.
            result.IsSeparate = !source.GetCookWithMainDish();
            result.AmountIndependentOfParentAmount = source.IsAmountIndependentOfParentAmount();
            return result;
        }

        /// <summary>
        /// The return type is fully qualified because the IDiscountItem alias in this file names
        /// the cash-server type, not the API one.
        /// </summary>
        internal IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountItem CreateFrom(IDiscountItem source)
        {
            if (source == null)
                return null;

            return new DiscountItem
            {
                DiscountType = CreateFrom(source.Type),
                IsSelectivelyApplied = source.IsSelectivelyApplied()
            };
        }

        /// <summary>
        /// The parameter is the cash-server applied discount, and the result is the API type of the
        /// same name. The nested discount is projected through the overload above.
        /// </summary>
        internal IxteMexApiV6::IxteMex.Api.Data.Orders.IAppliedDiscountItem CreateFrom(IAppliedDiscountItem source)
        {
            if (source == null)
                return null;

            return new AppliedDiscountItem
            {
                Discount = CreateFrom(source.Discount),
                DiscountSum = source.GetDiscountSum(),
                DiscountSumByOrderItemId = source.GetNonZeroDiscountSumsByOrderEntry(),
            };
        }
    }
}
