/*
 * Enumerates a cooking item together with its modifiers, chosen by whether each modifier is
 * separate. The three public methods differ only in the predicate they pass to the private
 * WithChildren iterator: all modifiers, only separate ones, or only non-separate ones. The item
 * itself comes first, followed by its modifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class KitchenOrderItemCookingModelExtensions
    {
        public static IEnumerable<IKitchenOrderItemModel> WithAllChildren(this IKitchenOrderItemCookingModel cookingItem)
        {
            // Checked here, eagerly, because WithChildren is an iterator, so its own null check
            // runs only when enumeration starts.
            if (cookingItem == null)
            {
                throw new ArgumentNullException(nameof(cookingItem));
            }

            return cookingItem.WithChildren(modifier => true);
        }

        public static IEnumerable<IKitchenOrderItemModel> WithSeparates(this IKitchenOrderItemCookingModel cookingItem)
        {
            if (cookingItem == null)
            {
                throw new ArgumentNullException(nameof(cookingItem));
            }

            return cookingItem.WithChildren(modifier => modifier.IsSeparate);
        }

        public static IEnumerable<IKitchenOrderItemModel> WithDependents(this IKitchenOrderItemCookingModel cookingItem)
        {
            if (cookingItem == null)
            {
                throw new ArgumentNullException(nameof(cookingItem));
            }

            return cookingItem.WithChildren(modifier => !modifier.IsSeparate);
        }

        private static IEnumerable<IKitchenOrderItemModel> WithChildren(
            this IKitchenOrderItemCookingModel cookingItem,
            Func<IKitchenOrderItemModifierModel, bool> filter)
        {
            if (cookingItem == null)
            {
                throw new ArgumentNullException(nameof(cookingItem));
            }
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // A product yields only its own modifiers. Any other item is cast to a compound, so a
            // cooking item of another type throws InvalidCastException on first enumeration.
            var product = cookingItem as IKitchenOrderItemProductModel;
            if (product != null)
            {
                yield return product;
                foreach (var modifier in product.Modifiers.Where(filter))
                {
                    yield return modifier;
                }
                yield break;
            }

            var compound = (IKitchenOrderItemCompoundModel)cookingItem;
            yield return compound;
            // Compound order is common modifiers, then primary component modifiers, then secondary
            // component modifiers. The secondary component may be null, and it is then skipped.
            foreach (var modifier in compound.CommonModifiers.Where(filter))
            {
                yield return modifier;
            }
            foreach (var modifier in compound.PrimaryComponent.Modifiers.Where(filter))
            {
                yield return modifier;
            }
            if (compound.SecondaryComponent != null)
            {
                foreach (var modifier in compound.SecondaryComponent.Modifiers.Where(filter))
                {
                    yield return modifier;
                }
            }
        }
    }
}
