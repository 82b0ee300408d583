/*
 * Disposable grid of stock models, whose items carry their own column and row indexes, with column
 * and row counts and a settable selected stock.
 */
using IxteMex.Common.Ui.Core.Collections;
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks
{
    public interface IProductStocksModel : IDisposable
    {
        IReadOnlyObservableCollection<IProductStockModel> Stocks { get; }

        Int32 ColumnsCount { get; }

        Int32 RowsCount { get; }

        IProductStockModel SelectedStock { get; set; }
    }
}
