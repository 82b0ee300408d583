/*
 * Product price entry with no members of its own, differing from the other AbstractPriceTableItem
 * subclasses only by type and data-class name; both constructors forward unchanged.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Запись о цене продукта.
    /// </summary>
    [DataClass("PriceTableItem")]
    public class PriceTableItem : AbstractPriceTableItem
    {
        protected PriceTableItem()
        {
        }

        public PriceTableItem(Guid id, DateTime? dateFrom, DateTime? dateTo, StoreProductPair storeProduct, ProductValue value) : base(id, dateFrom, dateTo, storeProduct, value)
        {
        }

        public PriceTableItem(Guid id, StoreProductPair storeProduct) : base(id, storeProduct)
        {
        }
    }
}
