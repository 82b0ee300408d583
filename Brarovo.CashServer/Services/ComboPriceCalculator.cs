using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Centralized combo price calculation logic.
    /// Computes the display price for a combo specification so that the cheapest combination
    /// is shown to the caller, correctly accounting for SkipStep groups.
    /// </summary>
    public static class ComboPriceCalculator
    {
        /// <summary>
        /// Computes the display price for a combo specification.
        /// Sums the cheapest product per group (SkipStep groups add nothing to the total)
        /// and tracks whether price varies across combinations.
        /// </summary>
        /// <returns>Tuple of (DisplayPrice, HasPriceVariation, TargetSize) or null if not computable.</returns>
        public static (decimal DisplayPrice, bool HasPriceVariation, IProductSize TargetSize)? GetDisplayPrice(
            ComboSpecification specification,
            IClientPriceCategory priceCategory,
            IPriceListService priceList)
        {
            if (specification == null) throw new ArgumentNullException(nameof(specification));
            if (priceList == null) throw new ArgumentNullException(nameof(priceList));

            if (!specification.IsRmsCombo)
                return null;

            // A multi-size combo without a designated default size has no single size to price
            // against, so no display price is shown.
            if (!CanDisplayPrice(specification, out var targetSize))
                return null;

            decimal result = 0;
            bool hasPriceVariation = false;

            foreach (var group in specification.Groups)
            {
                var availableProducts = ComboPriceListFilter.GetAvailableProducts(
                    group, priceCategory, pricingTime: null, priceList, targetSize, isRmsCombo: true);

                // Availability uses the same filter as the menu, so a product hidden from the menu
                // is never used to build the shown price.
                if (availableProducts.Count == 0)
                {
                    if (group.SkipStep)
                        continue;
                    return null; // required group but no available products
                }

                // Sentinels start reversed so the first priced product sets both bounds; products
                // with no resolvable price are skipped and never touch them.
                decimal minPrice = decimal.MaxValue;
                decimal maxPrice = decimal.MinValue;
                foreach (var cp in availableProducts)
                {
                    decimal? price;
                    if (cp.ProductSize != null)
                    {
                        var key = new PriceListItemKey(cp.Product, cp.ProductSize, group.Id, targetSize?.Id);
                        price = priceList.GetComboItemPrice(key, priceCategory, null);
                    }
                    else if (targetSize != null && cp.Sizes != null &&
                             cp.Sizes.TryGetValue(targetSize, out var optionSizes) && optionSizes is { Count: > 0 })
                    {
                        // Cheapest enabled option size mapped to the combo size
                        var enabledSizes = optionSizes
                            .Where(ps => !cp.Product.DisabledSizes.Contains(ps))
                            .ToList();
                        // A product whose mapped option sizes are all disabled is skipped, the
                        // same as an unpriced one.
                        if (enabledSizes.Count == 0)
                            continue;

                        var optionPrices = enabledSizes
                            .Select(ps => priceList.GetComboItemPrice(
                                new PriceListItemKey(cp.Product, ps, group.Id, targetSize?.Id),
                                priceCategory, null))
                            .Where(p => p.HasValue)
                            .Select(p => p.Value)
                            .ToList();

                        // For a sizeless product the cheapest enabled option size stands for the
                        // product, so option sizes 2.50 and 3.00 give 2.50 here and do not by
                        // themselves count as variation.
                        price = optionPrices.Count > 0 ? optionPrices.Min() : null;
                    }
                    else
                    {
                        var key = new PriceListItemKey(cp.Product, null, group.Id, targetSize?.Id);
                        price = priceList.GetComboItemPrice(key, priceCategory, null);
                    }

                    if (!price.HasValue)
                        continue;

                    if (price.Value < minPrice) minPrice = price.Value;
                    if (price.Value > maxPrice) maxPrice = price.Value;
                }

                // No priced product in the group leaves minPrice at its sentinel, so the group is
                // treated like one with no available products: skipped if optional, otherwise the
                // whole price is not computable.
                if (minPrice == decimal.MaxValue)
                {
                    if (group.SkipStep)
                        continue;
                    return null; // required group but no priced products
                }

                // A SkipStep group still reaches this point only to feed the variation check
                // below; its cheapest price is dropped from the total because the step may be left
                // out.
                if (group.SkipStep)
                    minPrice = 0; // SkipStep groups don't add to the base price

                result += minPrice;

                // Track price variation: the group's products are not all priced the same.
                if (!hasPriceVariation && minPrice != maxPrice)
                    hasPriceVariation = true;
            }

            return (result, hasPriceVariation, targetSize);
        }

        /// <summary>
        /// Resolves the target size for price lookup and validates that a price is computable.
        /// Returns false when multi-size but no default size is designated.
        /// </summary>
        private static bool CanDisplayPrice(ComboSpecification specification, out IProductSize? targetSize)
        {
            var sizes = specification.Sizes;

            // No sizes means prices are looked up without a combo size.
            if (sizes == null || sizes.Count == 0)
            {
                targetSize = null;
                return true;
            }

            if (sizes.Count == 1)
            {
                targetSize = sizes.First();
                return true;
            }

            // With several sizes the target is the one its scale marks as default; if none
            // matches, the caller gets false and a null size.
            targetSize = sizes.FirstOrDefault(s =>
                s.Scale.DefaultSize?.Id == s.Id);

            return targetSize != null;
        }
    }
}
