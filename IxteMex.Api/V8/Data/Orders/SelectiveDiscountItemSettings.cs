/*
 * Holds the sets of products, modifiers and compound-item components for an item-level discount.
 * The constructor rejects null sequences and copies each one once into a list, and the getter-only
 * properties keep those lists fixed afterwards.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    /// <summary>
    /// Список разрешенных позиций меню для скидки по позиции.
    /// </summary>
    [Serializable]
    public sealed class SelectiveDiscountItemSettings : ISelectiveDiscountItemSettings
    {
        public SelectiveDiscountItemSettings(
            IEnumerable<IOrderProductItem> products,
            IEnumerable<IOrderModifierItem> modifiers,
            IEnumerable<IOrderCompoundItemComponent> compoundItemComponents)
        {
            // Null is rejected, but an empty sequence is accepted and gives an empty collection.
            if (products == null)
            {
                throw new ArgumentNullException(nameof(products));
            }

            if (modifiers == null)
            {
                throw new ArgumentNullException(nameof(modifiers));
            }

            if (compoundItemComponents == null)
            {
                throw new ArgumentNullException(nameof(compoundItemComponents));
            }

            // ToList runs a deferred query at this point and takes a snapshot, so later changes to
            // the source do not reach these properties.
            Products = products.ToList();
            Modifiers = modifiers.ToList();
            CompoundItemComponents = compoundItemComponents.ToList();
        }

        public IReadOnlyCollection<IOrderProductItem> Products { get; }

        public IReadOnlyCollection<IOrderModifierItem> Modifiers { get; }

        public IReadOnlyCollection<IOrderCompoundItemComponent> CompoundItemComponents { get; }
    }
}
