/*
 * One tile in the product stocks grid: its column and row, expiry state, negative-total flag,
 * batches formula as text runs, selection state and price-ticket printing on cooking.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ProductStocks
{
  public interface IProductStockModel
  {
    int ColumnIndex { get; }
    int RowIndex { get; }
    /// <summary>
    /// Nullable, so a stock may have no expiry timer at all.
    /// </summary>
    System.TimeSpan? ExpirationTimer { get; }
    bool ContainsExpiredBatch { get; }
    bool IsTotalAmountNegative { get; }
    IEnumerable<Run> BatchesFormula { get; }

    ProductStock ProductStock { get; }

    bool IsSelected { get; set; }
    bool PrintPriceTicketOnCook { get; set; }
    IProductModel Product { get; }
  }
}
