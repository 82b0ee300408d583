/*
 * Holds three snapshots of order items (products, modifiers and compound-item components) for a
 * selective discount. The constructor rejects any null argument, then copies each sequence into a
 * new list, and the get-only properties expose those lists as read-only collections.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <inheritdoc cref="ISelectiveDiscountItemSettings"/>
    [Serializable]
    public sealed class SelectiveDiscountItemSettings : ISelectiveDiscountItemSettings
    {
        /// <summary>
        /// Создает экземпляр <see cref="ISelectiveDiscountItemSettings"/>
        /// </summary>
        /// <param name="products">Коллекция товаров</param>
        /// <param name="modifiers">Коллекция модификаторов</param>
        /// <param name="compoundItemComponents">Коллекция позиций составного блюда</param>
        public SelectiveDiscountItemSettings(
            IEnumerable<IOrderProductItem> products,
            IEnumerable<IOrderModifierItem> modifiers,
            IEnumerable<IOrderCompoundItemComponent> compoundItemComponents)
        {
            // All three arguments are checked before any is enumerated, so a null third argument
            // throws without touching the first two sequences.
            if(products == null)
            {
                throw new ArgumentNullException(nameof(products));
            }

            if(modifiers == null)
            {
                throw new ArgumentNullException(nameof(modifiers));
            }

            if(compoundItemComponents == null)
            {
                throw new ArgumentNullException(nameof(compoundItemComponents));
            }
            // ToList enumerates each sequence once and keeps its own copy, so later changes to a
            // source collection do not show up here; an empty sequence gives an empty collection.
            Products = products.ToList();
            Modifiers = modifiers.ToList();
            CompoundItemComponents = compoundItemComponents.ToList();
        }

        /// <inheritdoc/>
        public IReadOnlyCollection<IOrderProductItem> Products { get; }

        /// <inheritdoc/>
        public IReadOnlyCollection<IOrderModifierItem> Modifiers { get; }

        /// <inheritdoc/>
        public IReadOnlyCollection<IOrderCompoundItemComponent> CompoundItemComponents { get; }
    }
}
