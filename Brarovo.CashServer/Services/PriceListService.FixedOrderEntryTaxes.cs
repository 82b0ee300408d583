/*
 * Yields tax records, as pairs of order entry and taxes, for a product item, for a compound item,
 * or for one compound component, together with every modifier attached to it. An entry that
 * carries stored fixed price and VAT figures is passed to the overload that takes a relative
 * amount. Otherwise a warning is logged and taxes are computed from a looked-up tax category and
 * the entry's price in the prices collection. Modifiers are handled per parent group in a set
 * order. Each group has a free-of-charge allowance that is drawn down modifier by modifier, so
 * later modifiers in the group see only what remains. The compound overload runs the component
 * overload for each of its components, then handles the common modifiers, halving amounts and
 * allowances when the item has two components.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services {
    internal sealed partial class PriceListService {
        /// <summary>
        /// Yields the product's own entry first and its modifiers after. Like the other overloads
        /// here, this is an iterator, so the argument checks, log writes and exceptions happen only
        /// when the result is enumerated, not when the method is called.
        /// </summary>
        private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryTaxes>> GetFixedOrderEntryTaxes(
            IProductOrderItem item,
            IBaseOrder order,
            IOrderPrices prices,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            Func<ICookingPlaceType, TaxationSystem> getTaxationSystem) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (prices == null) {
                throw new ArgumentNullException("prices");
            }
            if (discounts == null) {
                throw new ArgumentNullException("discounts");
            }
            if (getTaxationSystem == null) {
                throw new ArgumentNullException("getTaxationSystem");
            }

            // When the order has no pricing time, the item's print time is used instead. The value
            // only feeds the dynamic tax-category lookups.
            var pricingTime = order.PricingTime ?? item.PrintTime;
            var itemTaxationSystem = getTaxationSystem(item.CookingPlaceType);
          
            if (item.FixedAllTaxesSum != null && item.FixedVat != null) {
                // A fixed price of zero gives a relative amount of 0. Any other fixed price uses
                // the item's full amount.
                var relativeDishAmount = item.FixedPrice.Value == 0 ? 0 : item.Amount;

                yield return GetFixedOrderEntryTaxes(item, relativeDishAmount, false, itemTaxationSystem, order, discounts);
            } else {
                Log.Warn($"Product item {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed taxes, calculating dynamically");

                // The tax category is resolved for the item's size, the pricing time, the order
                // type and the taxation system of the item's cooking place.
                var taxCategory = GetTaxCategory(item, item.ProductSize, pricingTime, order.OrderType, itemTaxationSystem);

                yield return CalculateOrderEntryTaxes(item, order, prices[item], false, taxCategory, itemTaxationSystem, discounts);
            }
            // Free of charge amount should be decreased by already calculated modifiers
            foreach (var group in item.ChoiceBindingEntries.GroupBy(modifier => modifier.ParentGroupModifer)) {
                // Only one fixed group modifier may match the group key, because SingleOrDefault
                // throws on more than one. With no match the allowance is null.
                var parentModifierSchemeEntry = item.FixedGroupModifiers
                    .SingleOrDefault(mod => mod.ProductGroup == group.Key);

                // A null allowance stays null through the subtractions below, since nullable
                // arithmetic yields null.
                var freeOfChargeAmountForGroup = parentModifierSchemeEntry?.FreeOfChargeAmount;
                
                // Modifiers with the largest fixed VAT sum come first, then those whose relative
                // amount exceeds their default by the least, then by dish id. This gives a
                // deterministic order in which the allowance is consumed.
                foreach (var modifier in group
                    .OrderByDescending(s => s.FixedVatSum)
                    .ThenBy(modifier =>
                        modifier.CalculateRelativeAmount(item.Amount) - DefaultAmountHelper.GetDefaultAmount(modifier, item))
                    .ThenBy(modifier => modifier.Dish.Id)) {
                    // A modifier with no fixed VAT sum is given a payable amount of 0, so its
                    // whole amount counts against the allowance below.
                    var relativeDishAmount = modifier.FixedVatSum.HasValue
                        ? GetPayableAmount(modifier, item.Amount, freeOfChargeAmountForGroup)
                        : 0;

                    // mod is the part of the modifier's amount that is not payable. For amounts
                    // that scale with the parent, it is taken per unit of the parent. Example:
                    // modifier amount 6, payable 2, item amount 2 gives (6 - 2) / 2 = 2.
                    var mod = modifier.IsAmountIndependentOfParentAmount()
                        ? modifier.Amount - relativeDishAmount
                        : (modifier.Amount - relativeDishAmount) / item.Amount;
                    
                    // A fractional mod throws, because the allowance is reduced by mod cast to int
                    // and a fraction would be silently dropped.
                    if (!DecimalUtils.IsIntegral(mod)) {
                        throw new InvalidOperationException();
                    }
                    freeOfChargeAmountForGroup -= (int)mod;
                    
                    // Each modifier uses the taxation system of its own cooking place type, not
                    // the parent item's.
                    TaxationSystem modifierTaxationSystem = getTaxationSystem(modifier.GetCookingPlaceType());

                    // This tests the modifier's own fixed figures, not the parent item's.
                    if (modifier.FixedPrice != null && modifier.FixedVat != null) {
                        yield return GetFixedOrderEntryTaxes(modifier, relativeDishAmount, false, modifierTaxationSystem, order,
                            discounts);
                    } else {
                        Log.Warn(
                            $"Modifier {modifier.Id} of product {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed taxes, calculating dynamically");
                        var taxCategory = GetTaxCategory(modifier, item.ProductSize, pricingTime, order.OrderType,
                            modifierTaxationSystem);

                        yield return CalculateOrderEntryTaxes(modifier, order, prices[modifier], false, taxCategory, modifierTaxationSystem,
                            discounts);
                    }
                }
            }
        }

        /// <summary>
        /// Yields the primary component's entries, then the secondary component's entries if there
        /// is one, then the common modifiers. With a secondary component present, each common
        /// modifier's amount and both components' allowances are halved, so a modifier is split
        /// into two halves whose values may fall on steps of 0.5.
        /// </summary>
        private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryTaxes>> GetFixedOrderEntryTaxes(
            ICompoundOrderItem item,
            IBaseOrder order,
            IOrderPrices prices,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            Func<ICookingPlaceType, TaxationSystem> getTaxationSystem) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (prices == null) {
                throw new ArgumentNullException("prices");
            }
            if (discounts == null) {
                throw new ArgumentNullException("discounts");
            }
            if (getTaxationSystem == null) {
                throw new ArgumentNullException("getTaxationSystem");
            }
            

            // The divisor applied to the primary allowance when the item has a second component.
            const int secondaryComponentFactor = 2;

            // The third argument marks the primary component. The component overload passes its
            // negation to the fixed-figure overload.
            foreach (var kvp in GetFixedOrderEntryTaxes(item.PrimaryComponent, item.CookingPlaceType, true, order, prices, discounts, item.ProductSize, getTaxationSystem)) {
                yield return kvp;
            }

            if (item.SecondaryComponent != null) {
                foreach (var kvp in GetFixedOrderEntryTaxes(item.SecondaryComponent, item.CookingPlaceType, false, order, prices, discounts, item.ProductSize, getTaxationSystem)) {
                    yield return kvp;
                }
            }

            // Unlike the product overload, there is no print-time fallback here, so the pricing
            // time given to the tax lookups may be null.
            var pricingTime = order.PricingTime;
            
            // Free of charge amount should be decreased by already calculated modifiers
            foreach (var group in item.CommonModifiers.GroupBy(kvp => kvp.ParentGroupModifer)) {
                // Only group-level additions, those with no specific product, are matched. More
                // than one match throws.
                var parentModifierSchemeEntry = item.PrimaryComponent.ModifierBindingAdditions
                    .SingleOrDefault(mod => mod.ProductGroup == group.Key && mod.Product == null);

                decimal? freeOfChargeAmountForPrimaryGroup = parentModifierSchemeEntry?.FreeOfChargeAmount;

                decimal? freeOfChargeAmountForSecondaryGroup = null;
                // With two components, each side's allowance is halved. For example, allowances of
                // 4 on the primary and 2 on the secondary become 2 and 1.
                if (item.SecondaryComponent != null) {
                    var parentModifierSchemeAddition = item.SecondaryComponent.ModifierBindingAdditions
                        .SingleOrDefault(mod => mod.ProductGroup == group.Key && mod.Product == null);

                    freeOfChargeAmountForSecondaryGroup = parentModifierSchemeAddition?.FreeOfChargeAmount / 2M;

                    freeOfChargeAmountForPrimaryGroup = freeOfChargeAmountForPrimaryGroup / secondaryComponentFactor;
                }
                
                foreach (var modifier in group
                    .OrderByDescending(s => s.FixedVatSum)
                    .ThenBy(modifier =>
                        modifier.CalculateRelativeAmount(item.GetAmount()) - DefaultAmountHelper.GetDefaultAmount(modifier, item))
                    .ThenBy(modifier => modifier.Dish.Id)) {
                    // Each component carries half of the modifier amount. For example, 3 becomes
                    // 1.5.
                    var modifierAmount = item.SecondaryComponent != null ? modifier.Amount / 2 : modifier.Amount;

                    // The primary half's payable amount is computed against the primary allowance.
                    // The secondary half is handled the same way against its own allowance.
                    var primaryMod = GetPayableAmount(modifier, item, item.PrimaryComponent, freeOfChargeAmountForPrimaryGroup);

                    var mod = modifier.IsAmountIndependentOfParentAmount()
                        ? modifierAmount - primaryMod
                        : (modifierAmount - primaryMod) / item.GetAmount();

                    // Halving can leave steps of .5, so only values whose double is integral are
                    // accepted. For example, 1.5 passes and 1.25 throws. The allowance is then
                    // reduced by the decimal value itself, not a cast.
                    if (!DecimalUtils.IsIntegral(mod * 2)) {
                        throw new InvalidOperationException();
                    }
                    freeOfChargeAmountForPrimaryGroup -= mod;

                    // Without a secondary component, only the primary half's payable amount is
                    // counted.
                    var secondaryMod = 0m;
                    if (item.SecondaryComponent != null) {
                        secondaryMod = GetPayableAmount(modifier, item, item.SecondaryComponent, freeOfChargeAmountForSecondaryGroup);

                        var relativeSecondaryMod = modifier.IsAmountIndependentOfParentAmount()
                            ? modifierAmount - secondaryMod
                            : (modifierAmount - secondaryMod) / item.GetAmount();

                        if (!DecimalUtils.IsIntegral(relativeSecondaryMod * 2)) {
                            throw new InvalidOperationException();
                        }
                        freeOfChargeAmountForSecondaryGroup -= relativeSecondaryMod;
                    }
                    
                    TaxationSystem modifierTaxationSystem = getTaxationSystem(modifier.GetCookingPlaceType());

                    if (modifier.FixedPrice != null && modifier.FixedVat != null) {
                        // The fixed entry is built from the sum of both halves' payable amounts.
                        yield return GetFixedOrderEntryTaxes(modifier, primaryMod + secondaryMod, false, modifierTaxationSystem, order, discounts);
                    } else {
                        Log.Warn($"Common modifier {modifier.Id} of compound item {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed taxes, calculating dynamically");
                        
                        var taxCategory = GetTaxCategory(modifier, item.ProductSize, pricingTime, order.OrderType, modifierTaxationSystem);

                        yield return CalculateOrderEntryTaxes(modifier, order, prices[modifier], false, taxCategory, modifierTaxationSystem, discounts);
                    }
                }
            }
        }

        /// <summary>
        /// Yields one component's own entry, then its modifiers grouped by parent group, drawing
        /// down each group's allowance as the product overload does. The component and its
        /// fixed-figure modifiers use the negation of isPrimaryComponent as the flag.
        /// </summary>
        private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryTaxes>> GetFixedOrderEntryTaxes(
            ICompoundItemComponent component,
            ICookingPlaceType parentCookingPlaceType, 
            bool isPrimaryComponent,
            IBaseOrder order,
            IOrderPrices prices,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IProductSize size,
            Func<ICookingPlaceType, TaxationSystem> getTaxationSystem) {
            if (component == null) {
                throw new ArgumentNullException("component");
            }
            if (parentCookingPlaceType == null) {
                throw new ArgumentNullException("parentCookingPlaceType");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (prices == null) {
                throw new ArgumentNullException("prices");
            }
            if (discounts == null) {
                throw new ArgumentNullException("discounts");
            }
            if (getTaxationSystem == null) {
                throw new ArgumentNullException("getTaxationSystem");
            }

            var pricingTime = order.PricingTime;
            // The component's own taxes use the taxation system of the parent compound item's
            // cooking place, not one of its own.
            var parentTaxationSystem = getTaxationSystem(parentCookingPlaceType);

            if (component.FixedPrice != null && component.FixedVat != null) {
                yield return GetFixedOrderEntryTaxes(component, component.Amount, !isPrimaryComponent, getTaxationSystem(parentCookingPlaceType),
                    order, discounts);
            } else {
                Log.Warn($"Compound component {component.Id} in BILL order #{order.Number} ({order.Id}) has no fixed taxes, calculating dynamically");
                // The size passed in is the compound item's product size.
                var taxCategory = GetTaxCategory(component, size, pricingTime, order.OrderType, parentTaxationSystem);

                yield return CalculateOrderEntryTaxes(component, order, prices[component], false, taxCategory, parentTaxationSystem, discounts);
            }

            // Free of charge amount should be decreased by already calculated modifiers
            foreach (var group in component.Modifiers.GroupBy(modifier => modifier.ParentGroupModifer)) {
                // Only group-level additions, those with no specific product, are matched. More
                // than one match throws.
                var parentModifierSchemeEntry = component.ModifierBindingAdditions
                    .SingleOrDefault(mod => mod.ProductGroup == group.Key && mod.Product == null);

                var freeOfChargeAmountForGroup = parentModifierSchemeEntry?.FreeOfChargeAmount;

                // Modifiers here are ordered by descending fixed price first, then by the same
                // tie-breakers as the other overloads.
                foreach (var modifier in group
                    .OrderByDescending(s => s.FixedPrice)
                    .ThenBy(modifier =>
                        modifier.CalculateRelativeAmount(component.Amount) - DefaultAmountHelper.GetDefaultAmount(modifier, component))
                    .ThenBy(modifier => modifier.Dish.Id)) {
                    // Unlike the product overload, every modifier gets a payable amount from the
                    // allowance, whether or not it has fixed figures.
                    var relativeDishAmount = GetPayableAmount(modifier, component, freeOfChargeAmountForGroup);

                    // For amounts that scale with the parent, mod is taken per unit of the
                    // component amount.
                    var mod = modifier.IsAmountIndependentOfParentAmount()
                        ? modifier.Amount - relativeDishAmount
                        : (modifier.Amount - relativeDishAmount) / component.Amount;

                    // A fractional mod throws, since the allowance is reduced by the value cast to
                    // int.
                    if (!DecimalUtils.IsIntegral(mod)) {
                        throw new InvalidOperationException();
                    }
                    freeOfChargeAmountForGroup -= (int)mod;

                    if (modifier.FixedPrice != null && modifier.FixedVat != null) {
                        yield return GetFixedOrderEntryTaxes(modifier, relativeDishAmount, !isPrimaryComponent, getTaxationSystem(modifier.GetCookingPlaceType()), order, discounts);
                    } else {
                        Log.Warn($"Modifier {modifier.Id} of compound component {component.Id} in BILL order #{order.Number} ({order.Id}) has no fixed taxes, calculating dynamically");

                        // The dynamic path uses the modifier's own cooking place for both its
                        // taxation system and its tax category.
                        var modifierTaxationSystem = getTaxationSystem(modifier.GetCookingPlaceType());
                        var taxCategory = GetTaxCategory(modifier, size, pricingTime, order.OrderType, modifierTaxationSystem);

                        yield return CalculateOrderEntryTaxes(modifier, order, prices[modifier], false, taxCategory, modifierTaxationSystem, discounts);
                    }
                }
            }
        }
    }
}
