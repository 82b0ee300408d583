/*
 * Holds the products, modifiers and compound item components a selective discount applies to,
 * fixed once at construction. It relies on [Serializable] field serialization rather than a custom
 * ISerializable.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    public sealed class SelectiveDiscountItemSettings : IxteMexApiV10::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings
    {
        public SelectiveDiscountItemSettings(
            IEnumerable<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderProductItem> products,
            IEnumerable<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem> modifiers,
            IEnumerable<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent> compoundItemComponents)
        {
            // All three sequences are required. An empty sequence is accepted and yields an empty
            // collection; only null is rejected.
            if (products == null) throw new ArgumentNullException(nameof(products));
            if (modifiers == null) throw new ArgumentNullException(nameof(modifiers));
            if (compoundItemComponents == null) throw new ArgumentNullException(nameof(compoundItemComponents));
            
            // ToList enumerates each sequence once and stores a new list, so later changes to the
            // caller's sources are not seen here. The properties are getter-only and are never
            // reassigned.
            Products = products.ToList();
            Modifiers = modifiers.ToList();
            CompoundItemComponents = compoundItemComponents.ToList();
        }
        
        /// <summary>
        /// Продукты
        /// </summary>
        public IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderProductItem> Products { get; }
        
        /// <summary>
        /// Модификаторы
        /// </summary>
        public IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem> Modifiers { get; }
        
        /// <summary>
        /// Компоненты составного продукта
        /// </summary>
        public IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent> CompoundItemComponents { get; }
    }
}
