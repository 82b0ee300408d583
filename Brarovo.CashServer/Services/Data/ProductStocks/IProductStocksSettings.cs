using System.Collections.ObjectModel;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    /// <summary>
    /// Product stocks table settings
    /// </summary>
    public interface IProductStocksSettings
    {
        /// <summary>
        /// Rows count in product stocks table
        /// </summary>
        int RowsCount { get; }

        /// <summary>
        /// Columns count in product stocks table
        /// </summary>
        int ColumnsCount { get; }

        /// <summary>
        /// Display count of ready dish for waiters
        /// </summary>
        bool ShowCookedProductsCountForCashier { get; }

        /// <summary>
        /// Account for writing off dishes
        /// </summary>
        IAccount WriteoffAccount { get; }

        /// <summary>
        /// List of products to track
        /// </summary>
        ReadOnlyCollection<IProduct> Products { get; }
    }
}
