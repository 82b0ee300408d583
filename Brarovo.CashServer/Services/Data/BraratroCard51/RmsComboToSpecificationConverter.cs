using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.Data.BraratroCard51
{
    /// <summary>
    /// Converts RMS combo to ComboSpecification.
    /// Pure structural conversion without cart-specific logic.
    /// </summary>
    public static class RmsComboToSpecificationConverter
    {
        /// <summary>
        /// Converts IComboDefinition to provider-friendly ComboSpecification.
        /// Each step item is expanded into combo products.
        /// </summary>
        /// <param name="combo">RMS combo to convert.</param>
        /// <returns>ComboSpecification ready for provider consumption.</returns>
        public static ComboSpecification Convert(IComboDefinition combo)
        {
            // Each step becomes one group carrying the step's skip and main flags, and each step
            // item may expand into several products or none.
            if (combo == null)
                throw new ArgumentNullException(nameof(combo));

            // Convert each step to a group
            var groups = combo.Steps.Select(step => new ComboGroup(
                id: step.Id,
                name: step.Name,
                products: step.Items.SelectMany(item => ExpandComboItemProducts(item)).ToList(),
                skipStep: step.CanSkipStep,
                isMainGroup: step.IsMainGroup)).ToList();

            // Convert combo.Category to ComboCategory with ID
            var category = combo.Category != null
                ? new ComboCategory(combo.Category.Id, combo.Category.Name)
                : null;
            
            // RMS combos carry an empty programId, as the ComboSpecification constructor requires,
            // and no price change of their own. Explicit combo sizes take priority over sizes
            // derived from the scale.
            return new ComboSpecification(
                sourceActionId: combo.Id,
                programId: Guid.Empty, // implicit RMS combo
                category: category,
                name: combo.Name,
                priceModification: 0m,
                priceModificationType: ComboPriceModificationType.Unknown,
                groups: groups,
                sortOrder: combo.Position,
                isRmsCombo: true,
                showHintForMissingSteps: combo.ShowHintForMissingSteps,
                sizes: combo.Sizes ?? combo.Scale?.GetAvailableSizes(Array.Empty<IProductSize>()));
        }

        /// <summary>
        /// Expands a step item into concrete combo products.
        /// Items with sizes for unscaled combo produce one product per size.
        /// </summary>
        private static IEnumerable<ComboProduct> ExpandComboItemProducts(IComboStepItem item)
        {
            // The list is copied so the product does not share the item's collection. A null list
            // becomes an empty one, since ComboProduct rejects null.
            var forbiddenModifiers = item.ForbiddenModifiers != null 
                ? new List<IProduct>(item.ForbiddenModifiers) 
                : new List<IProduct>();

            // A null list means no per-size restriction, and the item is yielded once with its
            // size mapping.
            if (item.SizesForUnscaledCombo != null)
            {
                // Empty collection means this item is unavailable - skip it
                if (item.SizesForUnscaledCombo.Count == 0)
                    yield break;

                // Create a separate ComboProduct for each size in SizesForUnscaledCombo
                // If Scale is null, product has no size scale - create single ComboProduct with null ProductSize
                if (item.Product.Scale == null)
                {
                    // For an unscaled product a single entry is yielded with no size, whatever
                    // sizes are listed.
                    yield return new ComboProduct(item.Product, 0m, null, forbiddenModifiers, item.Position);
                }
                else
                {
                    // Distinct keeps repeated sizes from turning into duplicate products.
                    foreach (var size in item.SizesForUnscaledCombo.Distinct())
                    {
                        yield return new ComboProduct(
                            product: item.Product,
                            priceModificationAmount: 0m,
                            productSize: size,
                            forbiddenModifiers: forbiddenModifiers,
                            position: item.Position);
                    }
                }
            }
            else
            {
                yield return new ComboProduct(
                    product: item.Product,
                    priceModificationAmount: 0m,
                    productSize: null,
                    forbiddenModifiers: forbiddenModifiers,
                    position: item.Position,
                    sizes: item.Sizes);
            }
        }
    }
}
