/*
 * Turns kitchen order cooking items and combos into builder objects, and flattens a builder
 * together with its modifier builders into one sequence. GetItems chooses the builder by item
 * type. WithAllChildren, WithSeparateChildren and WithIncludedSeparateChildren all go through one
 * private walker and differ only in the modifier filter. Results are produced lazily, so no
 * builder is created until the sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Data.Kitchen
{
    public static class KitchenOrderCookingItemExtensions
    {
        /// <summary>
        /// An iterator method, so the null check and every cast run only when the result is
        /// enumerated, not when GetItems is called.
        /// </summary>
        public static IEnumerable<KitchenOrderCookingItemBuilder> GetItems( [NotNull] this IEnumerable<IKitchenOrderCookingItem> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            foreach (var item in items)
            {
                var kitchenOrderProductItem = item as IKitchenOrderProductItem;
                // Any item that is not a product item is cast to IKitchenOrderCompoundItem; an
                // item of a third kind throws InvalidCastException during enumeration.
                if (kitchenOrderProductItem != null)
                    yield return new KitchenOrderProductItemBuilder(kitchenOrderProductItem);
                else
                    yield return new KitchenOrderCompoundItemBuilder((IKitchenOrderCompoundItem)item);
            }
        }

        public static IEnumerable<KitchenOrderComboBuilder> GetComboItems(
            [NotNull] this IEnumerable<IKitchenOrderCombo> items)
        {
            // Not an iterator, so a null argument throws at once. Each combo builder is still
            // created lazily, and created anew on every enumeration.
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            return items.Select(kitchenOrderCombo => new KitchenOrderComboBuilder(kitchenOrderCombo));
        }

        public static IEnumerable<KitchenOrderItemBuilder> WithAllChildren(
            [NotNull] this IEnumerable<KitchenOrderCookingItemBuilder> items)
        {
            return items.SelectMany(i => i.WithAllChildren());
        }

        public static IEnumerable<KitchenOrderItemBuilder> WithAllChildren(
            [NotNull] this KitchenOrderCookingItemBuilder cookingItem)
        {
            return cookingItem.WithChildren(_ => true);
        }

        public static IEnumerable<KitchenOrderItemBuilder> WithSeparateChildren(
            [NotNull] this IEnumerable<KitchenOrderCookingItemBuilder> items)
        {
            return items.SelectMany(i => i.WithSeparateChildren());
        }

        public static IEnumerable<KitchenOrderItemBuilder> WithSeparateChildren(
            [NotNull] this KitchenOrderCookingItemBuilder cookingItem)
        {
            // Keeps only separate modifiers; the parent item is returned whatever the filter says.
            return cookingItem.WithChildren(mod => mod.IsSeparate);
        }

        public static IEnumerable<KitchenOrderItemBuilder> WithIncludedSeparateChildren(
            [NotNull] this KitchenOrderCookingItemBuilder cookingItem)
        {
            // Also drops deleted modifiers, while a deleted parent item is still returned.
            return cookingItem.WithChildren(mod => mod.IsSeparate && !mod.Deleted);
        }

        /// <summary>
        /// Yields the parent first, then its modifiers. For a compound item the order is common
        /// modifiers, then primary component modifiers, then secondary component modifiers when a
        /// secondary component exists. For example, a compound with one common and two primary
        /// modifiers yields four builders under WithAllChildren.
        /// </summary>
        private static IEnumerable<KitchenOrderItemBuilder> WithChildren(
            [NotNull] this KitchenOrderCookingItemBuilder cookingItem,
            [NotNull] Func<KitchenOrderModifierItemBuilder, bool> filter)
        {
            if (cookingItem == null)
                throw new ArgumentNullException(nameof(cookingItem));

            var product = cookingItem as KitchenOrderProductItemBuilder;
            if (product != null)
            {
                yield return product;
                foreach (var modifier in product.Modifiers.Where(filter))
                    yield return modifier;
            }
            else
            {
                // Any builder that is not a product builder is cast to a compound one; another
                // kind throws InvalidCastException.
                var compound = (KitchenOrderCompoundItemBuilder)cookingItem;
                yield return compound;
                foreach (var modifier in compound.CommonModifiers.Where(filter))
                    yield return modifier;
                foreach (var modifier in compound.PrimaryComponent.Modifiers.Where(filter))
                    yield return modifier;
                if (compound.SecondaryComponent != null)
                    foreach (var modifier in compound.SecondaryComponent.Modifiers.Where(filter))
                        yield return modifier;
            }
        }
    }
}
