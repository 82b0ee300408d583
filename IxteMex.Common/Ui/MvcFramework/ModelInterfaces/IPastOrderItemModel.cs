/*
 * Read-only view of one item of a closed order: product and size, amounts, price and sums with and
 * without discounts, VAT and local taxes, sale events and the amount returned. Items form a tree
 * through Parent.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IPastOrderItemModel
    {
        IProduct Product { get; }

        IProductSize ProductSize { get; }

        string Name { get; }

        decimal Amount { get; }

        decimal PayableAmount { get; }

        decimal Price { get; }

        decimal Sum { get; }

        string MeasuringUnitName { get; }

        bool Deleted { get; }

        decimal SumWithDiscount { get; }

        decimal SumWithoutDiscounts { get; }

        bool IsMainDish { get; }

        decimal VatRate { get; }

        decimal VatSum { get; }

        bool VatInPrice { get; }

        IClosedOrderItemLocalTaxes LocalTaxes { get; }

        /// <summary>
        /// Parent is the only member with a setter, so the parent link can be assigned after an
        /// item is created.
        /// </summary>
        IPastOrderItemModel Parent { get; set; }

        Guid Id { get; }

        /// <summary>
        /// Sale events are exposed as an array.
        /// </summary>
        ItemSaleEvent[] ItemSaleEvents { get; }

        decimal AmountReturned { get; }
    }
}
