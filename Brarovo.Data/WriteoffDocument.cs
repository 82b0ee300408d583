/*
 * Models a write-off of products from one store to a target account, built on the products
 * write-off base. Its items live in a readonly list that is filled in place. Each
 * WriteoffDocumentItem also refers back to its document, so adding to Items and setting the item's
 * document are separate steps. Two optional external ids record a related outgoing invoice and
 * production document.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("WriteoffDocument")]
    public class WriteoffDocument : AbstractProductsWriteoffDocument
    {
        #region Constructors
        
        protected WriteoffDocument()
        {
        }

        public WriteoffDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status, Store store, Account accountTo) : base(id, dateIncoming, documentNumber, status, store, accountTo)
        {
        }

        /// <summary>
        /// Omits status, so the base constructor decides it.
        /// </summary>
        public WriteoffDocument(Guid id, DateTime dateIncoming, String documentNumber, Store store, Account accountTo) : base(id, dateIncoming, documentNumber, store, accountTo)
        {
        }

        #endregion

        /// <summary>
        /// Readonly and initialized, so Items is never null and callers add entries in place.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<WriteoffDocumentItem> items = new List<WriteoffDocumentItem>();
        public List<WriteoffDocumentItem> Items
        {
            get { return items; }
        }

        private Guid? externalOutgoingInvoiceId;
        public Guid? ExternalOutgoingInvoiceId
        {
            get { return externalOutgoingInvoiceId; }
            set { externalOutgoingInvoiceId = value; }
        }

        private Guid? externalProductionDocumentId;
        public Guid? ExternalProductionDocumentId
        {
            get { return externalProductionDocumentId; }
            set { externalProductionDocumentId = value; }
        }
    }
}
