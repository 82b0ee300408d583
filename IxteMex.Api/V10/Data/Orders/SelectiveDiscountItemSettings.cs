/*
 * Holds three collections of order items, namely products, modifiers and compound item components,
 * which are copied into lists at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    public sealed class SelectiveDiscountItemSettings : ISelectiveDiscountItemSettings
    {
        public SelectiveDiscountItemSettings(
            IEnumerable<IOrderProductItem> products, 
            IEnumerable<IOrderModifierItem> modifiers, 
            IEnumerable<IOrderCompoundItemComponent> compoundItemComponents)
        {
            // Every argument is checked before anything is copied. A null in any position throws
            // ArgumentNullException naming that argument, and the object is not created.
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

            // ToList enumerates each sequence once and keeps a copy, so later changes to the
            // caller's collections do not show here. An empty sequence gives an empty collection.
            Products = products.ToList();
            Modifiers = modifiers.ToList();
            CompoundItemComponents = compoundItemComponents.ToList();
        }

        public IReadOnlyCollection<IOrderProductItem> Products { get; }
        public IReadOnlyCollection<IOrderModifierItem> Modifiers { get; }
        public IReadOnlyCollection<IOrderCompoundItemComponent> CompoundItemComponents { get; }
    }
}
