/*
 * Extends the transaction entry with journal details. These are the invoice supplier, optional
 * container and document ids, an account and a transport invoice number. Only the transport
 * invoice number is set by the constructor. The other added fields are assigned afterwards through
 * their properties.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholTransactionJournalItem" )]
    public class AlcoholTransactionJournalItem : AlcoholTransactionInfoItem
    {
        /// <summary>
        /// Kept separately from the inherited Supplier, and the constructor does not set it.
        /// </summary>
        private User invoiceSupplier;

        public User InvoiceSupplier
        {
            get { return invoiceSupplier; }
            set { invoiceSupplier = value; }
        }

        private Guid? containerId;
        
        public Guid? ContainerId
        {
            get { return containerId; }
            set { containerId = value; }
        }
        
        private Guid? documentId;
        
        public Guid? DocumentId
        {
            get { return documentId; }
            set { documentId = value; }
        }
        
        private Account account;
        
        public Account Account
        {
            get { return account; }
            set { account = value; }
        }
        
        private string transportInvoiceNumber;
        
        public string TransportInvoiceNumber
        {
            get { return transportInvoiceNumber; }
            set { transportInvoiceNumber = value; }
        }

        
        protected AlcoholTransactionJournalItem() {}
        
        /// <summary>
        /// Passes the first seven arguments unchanged to the base constructor in its order and
        /// keeps only the transport invoice number. InvoiceSupplier, ContainerId, DocumentId and
        /// Account stay null until set.
        /// </summary>
        public AlcoholTransactionJournalItem( decimal? debitAmount, decimal? creditAmount, Product product, User supplier, TransactionType transactionType, User producer, DateTime? date, string transportInvoiceNumber ) : base( debitAmount, creditAmount, product, supplier, transactionType, producer, date )
        {   
            this.transportInvoiceNumber = transportInvoiceNumber;
        }
    }
}
