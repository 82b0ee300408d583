/*
 * A write-off document for goods taken off stock that adds nothing to WriteoffDocument. Its
 * constructors forward id, date, number, store and target account to the base, with or without an
 * explicit status.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Документ списания товаров со стоков
    /// </summary>
    [DataClass("ProductStockWriteoffDocument")]
    public class ProductStockWriteoffDocument : WriteoffDocument
    {
        protected ProductStockWriteoffDocument()
        {
        }

        public ProductStockWriteoffDocument(System.Guid id, System.DateTime dateIncoming, System.String documentNumber,
            DocumentStatus status, Store store, Account accountTo) : 
            base(id, dateIncoming, documentNumber, status, store, accountTo)
        {
        }

        /// <summary>
        /// Omits status, so the base constructor decides what the status is.
        /// </summary>
        public ProductStockWriteoffDocument(System.Guid id, System.DateTime dateIncoming, System.String documentNumber,
            Store store, Account accountTo) 
            : 
            base(id, dateIncoming, documentNumber, store, accountTo)
        {
        }
    }
}
