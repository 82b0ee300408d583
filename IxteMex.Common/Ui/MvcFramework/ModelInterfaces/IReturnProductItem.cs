/*
 * Defines one line of a product return. It holds the product and size, the amounts already
 * returned and to be returned, and the prices, sums, taxes, discount and rounding. It also carries
 * a parent link and selection flags.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IReturnProductItem : IDisposable
    {
        Guid Id { get; }

        IProductModel Product { get; }

        IProductSize ProductSize { get; }

        decimal AmountReturned { get; }

        Guid? SourceEventId { get; }

        bool ShowReturnState { get; set; }

        IClosedOrderItemLocalTaxes LocalTaxes { get; set; }

        decimal Amount { get; set; }

        decimal PayableAmount { get; set; }

        decimal SalePrice { get; set; }
        
        /// <summary>
        /// Nullable, so a missing open price stays distinct from a price of zero.
        /// </summary>
        decimal? OpenPrice { get; set; }
        
        decimal Price { get; }

        decimal TotalSum { get; }

        decimal Sum { get; }

        decimal ExcludedLocalTaxesSum { get; set; }

        decimal VatSum { get; set; }

        bool IsVatIncluded { get; set; }

        decimal DiscountSum { get; set; }

        bool CanRemoveOne { get; }

	    /// <summary>
	    /// Points to another return item, so items can form a hierarchy.
	    /// </summary>
	    IReturnProductItem Parent { get; set; }

	    bool IsInMultipleSelection { get; set; }

	    bool CanReturnItem { get; set; }
        
        decimal SumRoundingValue { get; set; }
    }
}
