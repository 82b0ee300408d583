/*
 * Converts one past order item into a report DTO. It resolves product and size to server entities
 * by id, copies amounts, prices and VAT, and computes the included and excluded local-tax sums
 * once through ClosedOrderItemLocalTaxes. PastOrderDto adds those sums into the order totals.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Common.Currency;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.PastOrders
{
    public sealed class PastOrderItemDto
    {
        public PastOrderItemDto()
        {
        }

        public PastOrderItemDto(PastOrderItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            Id = item.Id;
            Product = ServiceFactory.Instance.ServerEntities.Get<IProduct>(item.Product.Id);

            if (item.ProductSize != null)
            {
                // ProductSize stays null for an item without a size.
                ProductSize = ServiceFactory.Instance.ServerEntities.Get<IProductSize>(item.ProductSize.Id);
            }


            Amount = item.Amount;
            PayableAmount = item.PayableAmount;
            Price = item.Price;
            // An in-price flag that is null is treated as false, so that tax counts toward
            // ExcludedLocalTaxesSum.
            LocalTaxes = new ClosedOrderItemLocalTaxes(item.LocalTaxInfo1, 
                item.LocalTaxInfo2, item.LocalTaxInfo3, item.LocalTaxInfo4, item.LocalTaxInfo5,
                item.LocalTax1InPrice ?? false, item.LocalTax2InPrice ?? false, item.LocalTax3InPrice ?? false, item.LocalTax4InPrice ?? false, item.LocalTax5InPrice ?? false);
            ExcludedLocalTaxesSum = LocalTaxes.GetExcludedTaxesSum();
            IncludedLocalTaxesSum = LocalTaxes.GetIncludedTaxesSum();
            SumWithDiscounts = item.SumWithDiscounts;
            SumWithoutDiscounts = item.SumWithoutDiscounts;
            VatRate = item.VatRate;
            VatSum = item.VatSum;
            // When the item has no stored VatInPrice, the server's current config value is used at
            // conversion time.
            VatInPrice = item.VatInPrice ?? ServiceFactory.Instance.Config.IncludeNdsInDishPrice;
            IsMainDish = item.IsMainDish;
            SourceEventId = item.SourceEventId;
        }
        
        public Guid Id { get; init; }
        public IProduct Product { get; init; }
        public IProductSize ProductSize { get; init; }
        public decimal SumWithoutDiscounts { get; init; }
        public decimal SumWithDiscounts { get; init; }
        public decimal Amount { get; init; }
        public decimal PayableAmount { get; init; }
        public decimal Price { get; init; }
        public decimal VatRate { get; init; }
        public decimal VatSum { get; init; }
        public bool VatInPrice { get; init; }
        public decimal ExcludedLocalTaxesSum { get; init; }
        public decimal IncludedLocalTaxesSum { get; init; }
        public IClosedOrderItemLocalTaxes LocalTaxes { get; init; }
        public Guid? SourceEventId { get; init; }
        /// <summary>
        /// Get-only, so it can be set only by this constructor; the parameterless constructor
        /// leaves it false.
        /// </summary>
        public bool IsMainDish { get; }
    }
}
