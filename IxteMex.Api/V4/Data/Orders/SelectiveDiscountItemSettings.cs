/*
 * Holds the fixed set of order item products and modifiers that a selective discount applies to.
 * Unlike the other types here, it relies on default field serialization rather than implementing
 * ISerializable.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
namespace IxteMex.Api.V4.Data.Orders
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    ///     Настройки скидки на позиции заказа.
    /// </summary>
    [Serializable]
    public sealed class SelectiveDiscountItemSettings : ISelectiveDiscountItemSettings
    {
        private readonly ReadOnlyCollection<IOrderItemProduct> products;

        private readonly ReadOnlyCollection<IOrderItemModifier> modifiers;

        public SelectiveDiscountItemSettings(IEnumerable<IOrderItemProduct> products, IEnumerable<IOrderItemModifier> modifiers)
        {
            if (products == null) throw new ArgumentNullException("products");
            if (modifiers == null) throw new ArgumentNullException("modifiers");
            // ToList copies each sequence once, so later changes to the source collections do not
            // show here, and AsReadOnly stops callers from changing the stored lists; empty inputs
            // give empty collections.
            this.products = products.ToList().AsReadOnly();
            this.modifiers = modifiers.ToList().AsReadOnly();
        }

        // Применяется на указанные продукты.
        public ReadOnlyCollection<IOrderItemProduct> Products
        {
            get { return products; }
        }

        // Применяется на указанные модификаторы.
        public ReadOnlyCollection<IOrderItemModifier> Modifiers
        {
            get { return modifiers; }
        }
    }
}
