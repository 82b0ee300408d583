/*
 * Price-list entry type that adds no members; both constructors hand their arguments to
 * AbstractPriceTableItem unchanged, the shorter one supplying only the id and store-product pair
 * with no dates or value.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Framework.Reports;
using System;
using System.Resources;

namespace Brarovo.Data
{
    /// <summary>
    /// Запись позиции прайс-листа
    /// </summary>
    [DataClass("PriceTableAllIncomeItem")]
    public class PriceTableAllIncomeItem : AbstractPriceTableItem
    {
        protected PriceTableAllIncomeItem()
        {
        }

        public PriceTableAllIncomeItem(Guid id, DateTime? dateFrom, DateTime? dateTo, StoreProductPair storeProduct, ProductValue value) : base(id, dateFrom, dateTo, storeProduct, value)
        {
        }

        public PriceTableAllIncomeItem(Guid id, StoreProductPair storeProduct) : base(id, storeProduct)
        {
        }
    }
}
