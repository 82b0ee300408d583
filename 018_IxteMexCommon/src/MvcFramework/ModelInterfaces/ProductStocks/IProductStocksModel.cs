/*
 * Grid of product stocks sized by column and row counts, with a single SelectedStock.
 */
using System;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ProductStocks
{
  public interface IProductStocksModel : IDisposable
  {
    int ColumnsCount { get; }
    int RowsCount { get; }
    IProductStockModel SelectedStock { get; set; }
    IReadOnlyObservableCollection<IProductStockModel> Stocks { get; }
  }
}
