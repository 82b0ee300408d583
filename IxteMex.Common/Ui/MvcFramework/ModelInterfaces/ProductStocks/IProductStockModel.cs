/*
 * One tile of a stocks grid, placed by column and row index. It shows a product, a nullable
 * expiration timer, batch text runs and warning flags for expired batches and a negative total,
 * with settable selection and price-ticket printing on cook.
 */
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using System;
using System.Collections.Generic;
using System.Windows.Documents;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks
{
    public interface IProductStockModel
    {
        Int32 ColumnIndex { get; }
        Int32 RowIndex { get; }

        IProductModel Product { get; }

        TimeSpan? ExpirationTimer { get; }
        IEnumerable<Run> BatchesFormula { get; }

        ProductStock ProductStock { get; }

        Boolean ContainsExpiredBatch { get; }

        Boolean IsTotalAmountNegative { get; }
            
        Boolean IsSelected { get; set; }
        
        Boolean PrintPriceTicketOnCook { get; set; }
        
    }
}
