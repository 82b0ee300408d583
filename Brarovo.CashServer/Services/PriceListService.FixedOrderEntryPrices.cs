/*
 * Builds per-entry prices for a bill whose prices were fixed earlier, and picks a single unit
 * price for a product or a compound component. Each GetFixedOrderEntryPrices overload is a lazy
 * iterator. It yields one key-value pair for the item or component and one for each of its
 * modifiers. The compound overload chains the two component overloads and then prices the
 * modifiers the components share. When a fixed price is missing, the entry falls back to
 * CalculateOrderEntryPrices with a price from GetPriceWithCategory, and a warning is logged.
 * Within each modifier group a running free-of-charge allowance is spent in sort order, so that
 * order decides which modifiers come out free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class PriceListService : ServiceBase, IPriceListService, IInitable, IDisposable
    {
		/// <summary>
		/// Yields the product entry first, then its choice-binding modifiers group by group.
		/// Nothing runs until the caller enumerates, so the warnings and the
		/// InvalidOperationException below arise during enumeration, possibly after earlier pairs
		/// were already consumed. The pricing time falls back to the item's print time when the
		/// order has none.
		/// </summary>
		private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> GetFixedOrderEntryPrices(IProductOrderItem item, IBaseOrder order)
        {
            var priceCategory = order.GetPriceCategory();
            var pricingTime = order.PricingTime ?? item.PrintTime;
            if (item.FixedPrice != null)
            {
                // A fixed price of zero bills a payable amount of zero, and any other fixed price
                // bills the whole item amount. Only FixedPrice is checked for the item itself,
                // while the modifiers below also need FixedVat for the fixed path.
                var payableAmount = item.FixedPrice.Value == Decimal.Zero ? Decimal.Zero : item.Amount;
                yield return GetFixedOrderEntryPrices(item, payableAmount, false);
            }
            else
            {
                Log.Warn($"Product item {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed price, calculating dynamically");
                var itemPrice = GetPriceWithCategory(item, item.ProductSize, priceCategory, pricingTime, false);
                yield return CalculateOrderEntryPrices(item, item.Amount, itemPrice, false);
            }
            // The allowance for each parent group comes from the item's fixed group modifier for
            // that group. SingleOrDefault throws if two of them share a group. If none matches,
            // the allowance is null and, by lifted arithmetic, stays null through the subtractions
            // below.
            foreach (var group in item.ChoiceBindingEntries.GroupBy(modifier => modifier.ParentGroupModifer))
            {
                var fixedGroupMod = item.FixedGroupModifiers.SingleOrDefault(mod => mod.ProductGroup == group.Key);
                var freeOfChargeAmountForGroup = fixedGroupMod?.FreeOfChargeAmount;
                // The default comparer ranks a null FixedPrice lowest, so the descending sort puts
                // modifiers without a fixed price after every priced one.
                foreach (var modifierItem in
                    group.OrderByDescending(
                        modifier => modifier.FixedPrice) // modifiers with fixed prices sorted descending to prevent free of charge amounts from being space-hogged by non-discounted modifiers
                        .ThenBy(
                            modifier =>
                                modifier.CalculateRelativeAmount(item.Amount) - modifier.GetDefaultAmount(item)) // ascending amount gives most people most discounts
                        .ThenBy(modifier => modifier.Dish.Id)) // ordering by dish id to stabilize payable amounts between sessions
                {
                    // Modifiers with a fixed price of zero are billed as zero payable here and do
                    // not draw from the free allowance through GetPayableAmount.
                    var discountAmount = (modifierItem.FixedPrice == null || modifierItem.FixedPrice.Value != Decimal.Zero)
                        ? GetPayableAmount(modifierItem, item.Amount, freeOfChargeAmountForGroup)
                        : Decimal.Zero;

                    // The quantity taken from the allowance is the modifier amount minus its
                    // payable amount. For a modifier that scales with its parent, this is divided
                    // by the item amount to give a per-unit count. Example: amount 6, item amount
                    // 2 and payable 2 give (6 - 2) / 2 = 2 free per unit.
                    var discountQuantity = modifierItem.IsAmountIndependentOfParentAmount()
                            ? modifierItem.Amount - discountAmount
                            : (modifierItem.Amount - discountAmount) / item.Amount;

                    // The allowance counts whole units, so a fractional free quantity stops
                    // pricing with an InvalidOperationException rather than being silently
                    // truncated by the cast below.
                    if (!DecimalUtils.IsIntegral(discountQuantity))
                        throw new InvalidOperationException();
                    
                    // Decrements the group's shared allowance so that later modifiers in the sort
                    // order see only what is left.
                    freeOfChargeAmountForGroup -= (int)discountQuantity;
                    
                    // The fixed path needs both a fixed price and a fixed VAT. Otherwise the price
                    // is looked up with the parent's product size, the order's price category and
                    // the resolved pricing time.
                    if (modifierItem.FixedPrice != null && modifierItem.FixedVat != null)
                    {
                        yield return GetFixedOrderEntryPrices(modifierItem, discountAmount, false);
                    }
                    else
                    {
                        Log.Warn($"Modifier {modifierItem.Id} of product {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed price/VAT, calculating dynamically");
                        var modifierPrice = GetPriceWithCategory(modifierItem, item.ProductSize, priceCategory, pricingTime, false);
                        yield return CalculateOrderEntryPrices(modifierItem, discountAmount, modifierPrice, false);
                    }
                }
            }
        }

        /// <summary>
        /// Yields the primary component's pairs, then the secondary component's when one exists,
        /// then the common modifiers. Here the pricing time is the order's own, possibly null, with
        /// no fallback to a print time.
        /// </summary>
        private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> GetFixedOrderEntryPrices(ICompoundOrderItem item, IBaseOrder order)
        {
            // When a secondary component exists, the item is treated as two halves: each half's
            // allowance and each common modifier's amount are divided by this coefficient.
            const int dupCoefficient = 2;
            foreach (var kvp in GetFixedOrderEntryPrices(item.PrimaryComponent, order, true, item.ProductSize))
            {
                yield return kvp;
            }
            if (item.SecondaryComponent != null)
            {
                foreach (var kvp in GetFixedOrderEntryPrices(item.SecondaryComponent, order, false, item.ProductSize))
                {
                    yield return kvp;
                }
            }
            var priceCategory = order.GetPriceCategory();
            var pricingTime = order.PricingTime;
            foreach (var group in item.CommonModifiers.GroupBy(kvp => kvp.ParentGroupModifer))
            {
                // Only group-wide additions, those with no specific product, supply the allowance.
                // It is read separately from each component, and SingleOrDefault throws if more
                // than one matches.
                var primaryGroupMod = item.PrimaryComponent.ModifierBindingAdditions.SingleOrDefault(mod => mod.ProductGroup == group.Key && mod.Product == null);
                var freeOfChargeAmountForPrimaryGroup = (decimal?)primaryGroupMod?.FreeOfChargeAmount;
                decimal? freeOfChargeAmountForSecondaryGroup = null;
                if (item.SecondaryComponent != null)
                {
                    var secondaryGroupMod = item.SecondaryComponent.ModifierBindingAdditions.SingleOrDefault(mod => mod.ProductGroup == group.Key && mod.Product == null);
                    // Example: a primary allowance of 2 and a secondary allowance of 4 become 1
                    // and 2, one figure per half. Without a secondary component, the primary
                    // allowance stays whole.
                    freeOfChargeAmountForSecondaryGroup = (decimal?)secondaryGroupMod?.FreeOfChargeAmount / dupCoefficient;
                    freeOfChargeAmountForPrimaryGroup /= dupCoefficient;
                }
                foreach (var modifierItem in
                    group.OrderByDescending(
                        modifier => modifier.FixedPrice) // modifiers with fixed prices sorted descending to prevent free of charge amounts from being space-hogged by non-discounted modifiers
                        .ThenBy(
                            modifier =>
                                modifier.CalculateRelativeAmount(item.GetAmount()) - modifier.GetDefaultAmount(item)) // ascending amount gives most people most discounts
                        .ThenBy(modifier => modifier.Dish.Id)) // ordering by dish id to stabilize payable amounts between sessions
                {
                    // Each half of a common modifier is priced against its own component's
                    // allowance. The two payable amounts are then summed.
                    var modifierAmount = item.SecondaryComponent != null
                        ? modifierItem.Amount / dupCoefficient
                        : modifierItem.Amount;
                    var primaryDiscountAmount = GetPayableAmount(modifierItem, item, item.PrimaryComponent,
                        freeOfChargeAmountForPrimaryGroup);
                    var primaryDiscountQuantity =
                        modifierItem.IsAmountIndependentOfParentAmount()
                            ? (modifierAmount - primaryDiscountAmount)
                            : (modifierAmount - primaryDiscountAmount) / item.GetAmount();
                    // Halving permits half units, so the check doubles the quantity first: 0.5
                    // passes and 0.25 throws. Example: a modifier amount of 3 is halved to 1.5; if
                    // GetPayableAmount returns 0.5, the independent free quantity is 1.0, and
                    // doubled it is 2, which is integral.
                    if (!DecimalUtils.IsIntegral(primaryDiscountQuantity * dupCoefficient))
                        throw new InvalidOperationException();
                    // The allowance is reduced by the decimal quantity as is, with no integer
                    // cast, so half units carry over to the next modifier.
                    freeOfChargeAmountForPrimaryGroup -= primaryDiscountQuantity;
                    decimal secondaryDiscountAmount = 0;
                    if (item.SecondaryComponent != null)
                    {
                        secondaryDiscountAmount = GetPayableAmount(modifierItem, item, item.SecondaryComponent,
                            freeOfChargeAmountForSecondaryGroup);
                        var secondaryDiscountQuantity =
                            modifierItem.IsAmountIndependentOfParentAmount()
                                ? (modifierAmount - secondaryDiscountAmount)
                                : (modifierAmount - secondaryDiscountAmount) / item.GetAmount();
                        if (!DecimalUtils.IsIntegral(secondaryDiscountQuantity * dupCoefficient))
                            throw new InvalidOperationException();
                        freeOfChargeAmountForSecondaryGroup -= secondaryDiscountQuantity;
                    }
                    // The summed payable amount becomes a single entry for the modifier, not one
                    // entry per half.
                    var discountAmount = primaryDiscountAmount + secondaryDiscountAmount;
                    if (modifierItem.FixedPrice != null && modifierItem.FixedVat != null)
                    {
                        yield return GetFixedOrderEntryPrices(modifierItem, discountAmount, false);
                    }
                    else
                    {
                        Log.Warn($"Common modifier {modifierItem.Id} of compound item {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed price, calculating dynamically");
                        var modifierPrice = GetPriceWithCategory(modifierItem, item.ProductSize, priceCategory, pricingTime, false);
                        yield return CalculateOrderEntryPrices(modifierItem, discountAmount, modifierPrice, false);
                    }
                }
            }
        }

        /// <summary>
        /// Yields the component's own entry at its full amount, then its modifiers group by group.
        /// Unlike the product overload, a zero fixed price gets no special case here, and each
        /// modifier goes through GetPayableAmount.
        /// </summary>
        private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> GetFixedOrderEntryPrices(ICompoundItemComponent component, IBaseOrder order, bool isPrimaryComponent, IProductSize size)
        {
            var priceCategory = order.GetPriceCategory();
            var pricingTime = order.PricingTime;
            // The component takes the fixed path only when it has both a fixed price and a fixed
            // VAT. Otherwise it is priced with the size the caller passes in.
            if (component.FixedPrice != null && component.FixedVat != null)
            {
                yield return GetFixedOrderEntryPrices(component, component.Amount, false);
            }
            else
            {
                Log.Warn($"Compound component {component.Id} in BILL order #{order.Number} ({order.Id}) has no fixed price/VAT, calculating dynamically");
                var componentPrice = GetPriceWithCategory(component, size, priceCategory, pricingTime, false);
                yield return CalculateOrderEntryPrices(component, component.Amount, componentPrice, false);
            }
            foreach (var group in component.Modifiers.GroupBy(modifier =>
                modifier.ParentGroupModifer))
            {
                // As in the compound overload, only a group-wide addition with no specific product
                // supplies the group's allowance.
                var modifierAddition = component.ModifierBindingAdditions.SingleOrDefault(mod =>
                    mod.ProductGroup == group.Key && mod.Product == null);
                var freeOfChargeAmountForGroup = modifierAddition?.FreeOfChargeAmount;
                foreach (var modifierItem in
                    group.OrderByDescending(
                        modifier => modifier.FixedPrice) // modifiers with fixed prices sorted descending to prevent free of charge amounts from being space-hogged by non-discounted modifiers
                        .ThenBy(
                            modifier =>
                                modifier.CalculateRelativeAmount(component.Amount) -
                                modifier.GetDefaultAmount(component)) // ascending amount gives most people most discounts
                        .ThenBy(modifier => modifier.Dish.Id)) // ordering by dish id to stabilize payable amounts between sessions
                {
                    var discountAmount = GetPayableAmount(modifierItem, component, freeOfChargeAmountForGroup);
                    // Follows the same rule as the product overload: the free quantity is counted
                    // per unit of the component amount when the modifier scales with its parent,
                    // and it must be whole.
                    var discountQuantity = modifierItem.IsAmountIndependentOfParentAmount()
                        ? modifierItem.Amount - discountAmount
                        : (modifierItem.Amount - discountAmount) / component.Amount;
                    if (!DecimalUtils.IsIntegral(discountQuantity))
                        throw new InvalidOperationException();
                    freeOfChargeAmountForGroup -= (int)discountQuantity;
                    if (modifierItem.FixedPrice != null && modifierItem.FixedVat != null)
                    {
                        yield return GetFixedOrderEntryPrices(modifierItem, discountAmount, false);
                    }
                    else
                    {
                        Log.Warn($"Modifier {modifierItem.Id} of compound component {component.Id} in BILL order #{order.Number} ({order.Id}) has no fixed price, calculating dynamically");
                        var modifierPrice = GetPriceWithCategory(modifierItem, size, priceCategory, pricingTime, false);
                        yield return CalculateOrderEntryPrices(modifierItem, discountAmount, modifierPrice, false);
                    }
                }
            }
        }

		/// <summary>
		/// Resolves a unit price by precedence. A fixed price wins outright. A predefined price is
		/// used unless updatePredefinedPrice is set. Next comes a combo slot price when the item's
		/// id is in the lookup. Otherwise the general price list decides.
		/// </summary>
		private decimal GetComboAwarePrice(IProductOrderItem item, IClientPriceCategory priceCategory, DateTime? pricingTime, bool updatePredefinedPrice, Dictionary<Guid, (Guid SlotId, Guid? OptionId)> comboItemLookup)
        {
            if (item.FixedPrice != null)
            {
                return item.FixedPrice.Value;
            }
            if (!updatePredefinedPrice)
            {
                if (item.PredefinedPrice != null)
                {
                    return item.PredefinedPrice.Value;
                }
            }
            // A null lookup makes the null-conditional count comparison false, so no combo lookup
            // runs. The combo key uses the size the dish coerces from the item's size, plus the
            // slot and the optional option. It uses the current time when no pricing time is
            // given, and a null combo price falls through to the price list.
            if (comboItemLookup?.Count > 0 && comboItemLookup.TryGetValue(item.Id, out var comboInfo))
            {
                var sizeToUse = item.Dish.CoerceProductSize(item.ProductSize);

                var priceListKey = new PriceListItemKey(item.Dish, sizeToUse, comboInfo.SlotId, comboInfo.OptionId);
                var comboPrice = GetComboItemPrice(priceListKey, priceCategory, pricingTime ?? DateTime.Now);
                if (comboPrice != null)
                {
                    return comboPrice.Value;
                }
            }
            return GetPriceWithCategory(item, item.ProductSize, priceCategory, pricingTime, updatePredefinedPrice);
        }

        /// <summary>
        /// Uses the same precedence as GetComboAwarePrice, but the slot and option arrive directly
        /// from the caller rather than through a lookup by id. The size is the one passed in, not
        /// the component's own.
        /// </summary>
        private decimal GetComponentPrice(ICompoundItemComponent component, IProductSize size, IClientPriceCategory priceCategory, DateTime? pricingTime, bool updatePredefinedPrice, (Guid SlotId, Guid? OptionId)? comboInfo)
        {
            if (component.FixedPrice != null)
            {
                return component.FixedPrice.Value;
            }
            if (!updatePredefinedPrice)
            {
                if (component.PredefinedPrice != null)
                {
                    return component.PredefinedPrice.Value;
                }
            }
            if (comboInfo != null)
            {
                var sizeToUse = component.Dish.CoerceProductSize(size);
                var priceListKey = new PriceListItemKey(component.Dish, sizeToUse, comboInfo.Value.SlotId, comboInfo.Value.OptionId);
                var comboPrice = GetComboItemPrice(priceListKey, priceCategory, pricingTime ?? DateTime.Now);
                if (comboPrice != null)
                {
                    return comboPrice.Value;
                }
            }
            return GetPriceWithCategory(component, size, priceCategory, pricingTime, updatePredefinedPrice);
        }
    }
}
