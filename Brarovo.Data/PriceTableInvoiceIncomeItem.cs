/*
 * Price-list entry type with no members of its own; its constructors forward unchanged to
 * AbstractPriceTableItem, either with the date range and value or with just the id and
 * store-product pair.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Запись позиции прайс-листа
    /// </summary>
    [DataClass("PriceTableInvoiceIncomeItem")]
    public class PriceTableInvoiceIncomeItem : AbstractPriceTableItem
    {
        protected PriceTableInvoiceIncomeItem()
        {
        }

        public PriceTableInvoiceIncomeItem(Guid id, DateTime? dateFrom, DateTime? dateTo, StoreProductPair storeProduct, ProductValue value) : base(id, dateFrom, dateTo, storeProduct, value)
        {
        }

        public PriceTableInvoiceIncomeItem(Guid id, StoreProductPair storeProduct) : base(id, storeProduct)
        {
        }
    }
}
