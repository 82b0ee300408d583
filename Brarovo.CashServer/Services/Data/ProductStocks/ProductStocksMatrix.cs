/*
 * Holds product stocks together with positive row and column counts for a grid. The constructor
 * copies the stocks into its own list. The number of stocks is not checked against rowsCount times
 * columnsCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    public sealed class ProductStocksMatrix
    {
        #region Class constructors

        private ProductStocksMatrix()
        {
        }

        public ProductStocksMatrix(IEnumerable<ProductStock> stocks, int rowsCount, int columnsCount)
        {
            if (stocks == null)
                throw new ArgumentNullException(nameof(stocks));
            // Zero and negative counts are rejected, while the stocks sequence may be empty.
            if (rowsCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(rowsCount), rowsCount, "Rows count must be greater than zero.");
            if (columnsCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(columnsCount), columnsCount, "Columns count must be greater than zero.");

            this.stocks = stocks.ToList();
            this.rowsCount = rowsCount;
            this.columnsCount = columnsCount;
        }

        #endregion //Class constructors


        #region Public properties

        /// <summary>
        /// Returns a read-only wrapper over the internal list on each access, so callers cannot add
        /// or remove stocks through it.
        /// </summary>
        public IEnumerable<ProductStock> Stocks => stocks.AsReadOnly();
        public int RowsCount => rowsCount;
        public int ColumnsCount => columnsCount;

        #endregion //Public properties

        #region Instance fields

        private readonly List<ProductStock> stocks;
        private readonly int rowsCount;
        private readonly int columnsCount;

        #endregion //Instance fields
    }
}
