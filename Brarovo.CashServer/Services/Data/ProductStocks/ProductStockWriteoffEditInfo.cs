/*
 * Records a write-off of product stock as a non-empty list of batches from one store, with the
 * user and times kept by the base class. ChangeBatches returns a new record with the replacement
 * batches and the same store. The new record keeps the original create time and takes the given
 * time as its edit time. TotalAmount sums the batch amounts on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    public sealed class ProductStockWriteoffEditInfo : ProductStockEditInfo
    {
        #region Class constructors

        private ProductStockWriteoffEditInfo()
        {
        }

        internal ProductStockWriteoffEditInfo(Guid userId, DateTime writeoffTime, List<ProductBatch> batches, IStore store) :
            base(userId, writeoffTime, writeoffTime)
        {
            if (batches == null)
                throw new ArgumentNullException(nameof(batches));
            if (store == null)
                throw new ArgumentNullException(nameof(store));
            if (batches.Count == 0)
                throw new ArgumentException("Batches list is empty.", nameof(batches));

            // The caller's list is kept by reference, not copied, so later changes to it show up
            // in Batches and TotalAmount.
            this.batches = batches;
            this.store = store;
        }

        /// <summary>
        /// The path without checks, used by ChangeBatches after it has checked the new list.
        /// </summary>
        private ProductStockWriteoffEditInfo(Guid userId, DateTime writeoffTime, DateTime editTime, List<ProductBatch> batches, IStore store) :
            base(userId, writeoffTime, editTime)
        {
            this.batches = batches;
            this.store = store;
        }

        #endregion //Class constructors


        #region Public properties

        public IEnumerable<ProductBatch> Batches => batches;
        public IStore Store => store;
        /// <summary>
        /// Recomputed on every access. For example, batches of 1.5 and 2.25 give 3.75.
        /// </summary>
        public decimal TotalAmount => batches.Sum(batch => batch.Amount);

        #endregion //Public properties

        #region Internal methods

        internal ProductStockWriteoffEditInfo ChangeBatches(Guid userId, DateTime currentTime, List<ProductBatch> newBatches)
        {
            if (newBatches == null)
                throw new ArgumentNullException(nameof(newBatches));
            if (newBatches.Count == 0)
                throw new ArgumentException("Batches list is empty.", nameof(newBatches));

            // The store cannot change through an edit; only the batches, the editor and the edit
            // time do.
            return new ProductStockWriteoffEditInfo(userId, CreateTime, currentTime, newBatches, store);
        }

        #endregion //Internal methods

        #region Instance fields

        private readonly List<ProductBatch> batches;
        private readonly IStore store;

        #endregion //Instance fields
    }
}
