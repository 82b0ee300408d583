using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Centralized combo price list filtering logic.
    /// Handles both plain size-based filtering and full RMS combo constructor filtering.
    /// </summary>
    public static class ComboPriceListFilter
    {
        /// <summary>
        /// Determines whether a combo specification is available for the given price category and pricing time.
        /// Checks if at least one acceptable combination of size and products exists in the price list.
        /// </summary>
        /// <param name="specification">The combo specification to check.</param>
        /// <param name="priceCategory">The price category to check availability for.</param>
        /// <param name="pricingTime">The pricing time for the order (null = current time).</param>
        /// <param name="priceList">The price list service.</param>
        /// <param name="isRmsCombo">Whether this is an RMS-provided combo (requires group constructor validation).</param>
        /// <returns>True if the combo is available, false otherwise.</returns>
        public static bool IsComboAvailable(
            ComboSpecification specification,
            IClientPriceCategory priceCategory,
            DateTime? pricingTime,
            IPriceListService priceList,
            bool isRmsCombo)
        {
            if (specification == null) throw new ArgumentNullException(nameof(specification));
            if (priceList == null) throw new ArgumentNullException(nameof(priceList));

            // For non-RMS combos, no additional filtering needed
            if (!isRmsCombo)
                return true;

            // A combo without sizes is checked once with a null combo size so the group test still
            // runs.
            var sizes = specification.Sizes is { Count: > 0 }
                ? specification.Sizes
                : new[] { (IProductSize)null };

            // The combo is offered when at least one size lets every required group offer a
            // product; SkipStep groups are ignored because they may stay empty.
            return sizes.Any(size =>
                specification.Groups
                    .Where(g => !g.SkipStep)
                    .All(g => GetAvailableProducts(g, priceCategory, pricingTime, priceList, size, isRmsCombo: true).Count > 0));
        }

        /// <summary>
        /// Determines whether a combo product is available given the specified size and price category.
        /// Checks price list entries and combo size compatibility.
        /// </summary>
        /// <param name="comboProduct">The combo product to check.</param>
        /// <param name="comboGroupId">The combo group id.</param>
        /// <param name="comboSize">The combo size.</param>
        /// <param name="priceCategory">The price category to check availability for.</param>
        /// <param name="pricingTime">The pricing time for the order (null = current time).</param>
        /// <param name="priceList">The price list service.</param>
        /// <param name="actualProductSize">The actual product size; when null, the combo product's own size is used.</param>
        /// <returns>True if the product is available, false otherwise.</returns>
        public static bool IsProductAvailable(
            ComboProduct comboProduct,
            Guid comboGroupId,
            IProductSize comboSize,
            IClientPriceCategory priceCategory,
            DateTime? pricingTime,
            IPriceListService priceList,
            IProductSize actualProductSize = null)
        {
            if (comboProduct == null) throw new ArgumentNullException(nameof(comboProduct));
            if (priceList == null) throw new ArgumentNullException(nameof(priceList));

            var effectiveProductSize = actualProductSize ?? comboProduct.ProductSize;

            // Check if the product with its actual size is in the combo price list
            if (!CheckComboPriceList(comboProduct, effectiveProductSize, comboGroupId, comboSize, priceCategory, pricingTime, priceList))
                return false;

            // Check option product compatibility with the combo size
            if (comboSize != null && comboProduct.Sizes is { Count: > 0 })
            {
                if (!IsProductSizeCompatibleWithComboSize(comboProduct, comboSize, effectiveProductSize))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks whether the combo product and size exist in the combo price list.
        /// </summary>
        private static bool CheckComboPriceList(
            ComboProduct comboProduct,
            IProductSize? productSize,
            Guid comboGroupId,
            IProductSize? comboSize,
            IClientPriceCategory priceCategory,
            DateTime? pricingTime,
            IPriceListService priceList)
        {
            var key = new PriceListItemKey(comboProduct.Product, productSize, comboGroupId, comboSize?.Id);
            // Only an explicit true counts; a null result from the price list is treated the same
            // as not included.
            if (priceList.GetComboItemIncludedInMenu(key, priceCategory, pricingTime) == true)
                return true;

            // Sizeless product: accept if any option size mapped to the combo size appears in the price list.
            if (productSize == null && comboSize != null &&
                comboProduct.Sizes is { Count: > 0 })
            {
                var compatibleEntry = comboProduct.Sizes
                    .FirstOrDefault(kvp => kvp.Key.Id == comboSize.Id);
                // FirstOrDefault on a dictionary yields a default pair with a null key when
                // nothing matches, which is why the key is checked before the value.
                if (compatibleEntry.Key != null &&
                    compatibleEntry.Value is { Count: > 0 })
                {
                    return compatibleEntry.Value.Any(size =>
                        priceList.GetComboItemIncludedInMenu(
                            new PriceListItemKey(comboProduct.Product, size, comboGroupId, comboSize.Id),
                            priceCategory, pricingTime) == true);
                }
            }

            // Sizeless product without a combo size: accept if any available size of the product appears in the price list.
            if (productSize == null && comboSize == null)
            {
                if (comboProduct.Product.Scale != null)
                {
                    return comboProduct.Product.Scale.GetAvailableSizes(
                        comboProduct.Product.DisabledSizes).Any(size =>
                            priceList.GetComboItemIncludedInMenu(
                                new PriceListItemKey(comboProduct.Product, size, comboGroupId, null),
                                priceCategory, pricingTime) == true);
                }

                // Non-scale product
                return priceList.GetComboItemIncludedInMenu(key, priceCategory, pricingTime) == true;
            }

            // A product with its own size, or a sizeless product whose option sizes do not map to
            // this combo size, is available only through the exact-key match above.
            return false;
        }

        /// <summary>
        /// Checks that the product's size is compatible with the combo size:
        /// the combo size must have option sizes mapped for the product, and the matched size must be among them.
        /// </summary>
        private static bool IsProductSizeCompatibleWithComboSize(
            ComboProduct comboProduct,
            IProductSize comboSize,
            IProductSize? matchedProductSize)
        {
            // A product with no size mapping, or no combo size to check against, places no size
            // limit.
            if (comboSize == null || comboProduct.Sizes == null || comboProduct.Sizes.Count == 0)
                return true;

            var entry = comboProduct.Sizes
                .FirstOrDefault(kvp => kvp.Key.Id == comboSize.Id);

            // Once the product has a size mapping, a combo size absent from it or mapped to
            // nothing excludes the product.
            if (entry.Key == null || entry.Value == null || entry.Value.Count == 0)
                return false;

            // No matched product size: compatible once the combo size has mapped option sizes.
            if (matchedProductSize == null)
                return true;

            // Sizes are compared by Id, not by reference.
            return entry.Value.Any(s => s.Id == matchedProductSize.Id);
        }

        /// <summary>
        /// Computes which combo sizes are available given the current order state.
        /// The optional getMatchedProductForGroup delegate enables per-group size matching:
        /// when provided, each group checks its own matched product against the candidate combo size
        /// (groups without a matched product are accepted); otherwise every non-skip group must have
        /// at least one available product for the size.
        /// </summary>
        public static IReadOnlyCollection<IProductSize> GetAvailableComboSizes(
            ComboSpecification specification,
            IClientPriceCategory priceCategory,
            DateTime? pricingTime,
            IPriceListService priceList,
            bool isRmsCombo,
            Func<Guid, (IProduct? MatchedProduct, IProductSize? MatchedProductSize)>? getMatchedProductForGroup = null)
        {
            if (specification == null) throw new ArgumentNullException(nameof(specification));
            if (priceList == null) throw new ArgumentNullException(nameof(priceList));

            // For non-RMS combos or combos without sizes, return all sizes as-is
            if (!isRmsCombo || specification.Sizes == null)
                return specification.Sizes;

            // For RMS combos, check each size against all groups
            var availableSizes = new List<IProductSize>();

            foreach (var size in specification.Sizes)
            {
                bool sizeAvailable;
                if (getMatchedProductForGroup != null)
                {
                    // With matched products every group is checked, SkipStep ones included,
                    // because a product already picked for an optional step must still fit the
                    // candidate size.
                    sizeAvailable = specification.Groups
                        .All(g =>
                        {
                            // Get the product actually used for this group
                            var (groupMatchedProduct, groupActualSize) = getMatchedProductForGroup(g.Id);

                            // A group with nothing chosen yet puts no limit on the size.
                            if (groupMatchedProduct == null)
                                return true;

                            // Find the matched combo product in this group
                            var comboProduct = g.Products.FirstOrDefault(p =>
                                p.Product.Id == groupMatchedProduct.Id);

                            // A matched product that is not in the group rules the size out.
                            if (comboProduct == null)
                                return false;

                            if (!g.SkipStep)
                            {
                                return IsProductAvailable(comboProduct, g.Id, size, priceCategory, pricingTime, priceList, groupActualSize);
                            }

                            // For SkipStep groups: only check size compatibility
                            return IsProductSizeCompatibleWithComboSize(comboProduct, size, groupActualSize);
                        });
                }
                else
                {
                    // Check if this size is available across all non-skip groups
                    sizeAvailable = specification.Groups
                        .Where(g => !g.SkipStep)
                        .All(g => GetAvailableProducts(
                            g, priceCategory, pricingTime, priceList, size, isRmsCombo: true).Count > 0);
                }

                if (sizeAvailable)
                    availableSizes.Add(size);
            }

            // The original collection is returned when nothing was filtered, so callers can tell
            // by count, or by reference, whether sizes changed.
            if (availableSizes.Count != specification.Sizes.Count)
            {
                // Filtering occurred; return the available sizes
                var result = availableSizes;
                return result;
            }

            // All combo sizes available
            return specification.Sizes;
        }

        /// <summary>
        /// Retrieves products available in a combo group that satisfy price list and size restrictions.
        /// </summary>
        public static List<ComboProduct> GetAvailableProducts(
            ComboGroup group,
            IClientPriceCategory priceCategory,
            DateTime? pricingTime,
            IPriceListService priceList,
            IProductSize? comboSize,
            bool isRmsCombo)
        {
            if (group == null) throw new ArgumentNullException(nameof(group));
            if (priceList == null) throw new ArgumentNullException(nameof(priceList));

            // For non-RMS combos, return all products
            if (!isRmsCombo)
                return group.Products.ToList();

            // For RMS combos, filter by price list and size constraints
            return group.Products.Where(p =>
                IsProductAvailable(p, group.Id, comboSize, priceCategory, pricingTime, priceList)).ToList();
        }

        /// <summary>
        /// Determines product sizes available for a combo group, respecting the group restrictions
        /// and, for RMS combos, the combo price list.
        /// </summary>
        public static IReadOnlyList<IProductSize> GetAvailableProductSizesForComboGroup(
            IReadOnlyList<IProductSize> candidateSizes,
            IProduct product,
            ComboGroupResrictions restrictions,
            IProductSize? comboSize,
            bool isRmsCombo,
            IBaseOrder order,
            IPriceListService priceList)
        {
            if (candidateSizes == null)
                throw new ArgumentNullException(nameof(candidateSizes));
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (restrictions == null)
                throw new ArgumentNullException(nameof(restrictions));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            IReadOnlyList<IProductSize> grouped = restrictions.GetAvailableSizesForComboGroup(
                candidateSizes, product, isRmsCombo, comboSize);

            // Apply combo price list filtering
            if (isRmsCombo && priceList is not null)
            {
                // The price category applied to the order wins over the order's default one.
                var priceCategory = order.AppliedPriceCategory?.PriceCategory ?? order.DefaultPriceCategory;
                grouped = FilterProductSizesByComboPriceList(
                    grouped, product, restrictions.Id, comboSize, priceCategory, order.PricingTime, priceList);
            }

            return grouped;
        }

        /// <summary>
        /// Filters product sizes by whether they're in the combo price list.
        /// </summary>
        public static IReadOnlyList<IProductSize> FilterProductSizesByComboPriceList(
            IReadOnlyList<IProductSize> sizes,
            IProduct product,
            Guid comboGroupId,
            IProductSize? comboSize,
            IClientPriceCategory priceCategory,
            DateTime? pricingTime,
            IPriceListService priceList)
        {
            if (sizes == null) throw new ArgumentNullException(nameof(sizes));
            if (product == null) throw new ArgumentNullException(nameof(product));
            if (priceList == null) throw new ArgumentNullException(nameof(priceList));

            // Filter sizes: keep size only if product is in combo price list with combination product+size+comboCategory+comboSize
            return sizes.Where(size =>
            {
                // A size is kept only when the exact product, size, combo group and combo size
                // combination is in the menu; no option size fallback applies here.
                var key = new PriceListItemKey(product, size, comboGroupId, comboSize?.Id);
                return priceList.GetComboItemIncludedInMenu(key, priceCategory, pricingTime) == true;
            }).ToList();
        }

        /// <summary>
        /// Filters a combo specification to only include sizes that are available according to the combo price list.
        /// Only applied for RMS combos (isRmsCombo == true).
        /// Returns the filtered specification, or null when no size is available.
        /// </summary>
        public static ComboSpecification FilterComboSizes(
            ComboSpecification specification,
            IClientPriceCategory priceCategory,
            DateTime? pricingTime,
            IPriceListService priceList,
            bool isRmsCombo,
            Func<Guid, (IProduct? MatchedProduct, IProductSize? MatchedProductSize)>? getMatchedProductForGroup = null)
        {
            if (specification == null) throw new ArgumentNullException(nameof(specification));
            if (priceList == null) throw new ArgumentNullException(nameof(priceList));

            // For non-RMS combos or combos without sizes, return as-is
            if (!isRmsCombo || specification.Sizes == null || specification.Sizes.Count == 0)
                return specification;

            var filteredSizes = GetAvailableComboSizes(specification, priceCategory, pricingTime, priceList, isRmsCombo, getMatchedProductForGroup);

            // GetAvailableComboSizes returns the specification's own sizes for RMS combos, so this
            // stays as a guard for a null result.
            if (filteredSizes == null)
                return specification;

            // An empty result means no size can be completed, which the caller reads as the combo
            // being unavailable.
            if (filteredSizes.Count == 0)
                return null; // No available sizes = combo not available

            if (filteredSizes.Count == specification.Sizes.Count)
                return specification; // All sizes available

            // Create a new specification with filtered sizes
            return new ComboSpecification(
                specification.SourceActionId,
                specification.ProgramId,
                specification.Category,
                specification.Name,
                specification.PriceModification,
                specification.PriceModificationType,
                specification.Groups,
                specification.SortOrder,
                isRmsCombo: true,
                specification.ShowHintForMissingSteps,
                filteredSizes);
        }
    }
}
