/*
 * Describes one line of an alcohol return report. It has the same shape as the income report line
 * but carries a required return date instead of an optional date. Every member is a field behind a
 * get/set property with no validation. Its transaction entries are attached after construction.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholReturnReportItem" )]
    public class AlcoholReturnReportItem
    {
        
        private AlcoholClass alcoholClass;
        
        public AlcoholClass AlcoholClass
        {
            get { return alcoholClass; }
            set { alcoholClass = value; }
        }

        
        private User producer;
        
        public User Producer
        {
            get { return producer; }
            set { producer = value; }
        }
        

        private User supplier;
        
        public User Supplier
        {
            get { return supplier; }
            set { supplier = value; }
        }
        
    
        /// <summary>
        /// A non-nullable DateTime, unlike the income line's DateTime?. An item built with the
        /// protected constructor therefore reads DateTime.MinValue here rather than null.
        /// </summary>
        private DateTime returnDate;
        public DateTime ReturnDate
        {
            get { return returnDate; }
            set { returnDate = value; }
        }
    
        private string transportInvoiceNumber;
        public string TransportInvoiceNumber
        {
            get { return transportInvoiceNumber; }
            set { transportInvoiceNumber = value; }
        }
    
    
        private string customsDeclarationNumber;
        public string CustomsDeclarationNumber
        {
            get { return customsDeclarationNumber; }
            set { customsDeclarationNumber = value; }
        }
        
        
        private Store store;
        
        public Store Store
        {
            get { return store; }
            set { store = value; }
        }
        
    
        /// <summary>
        /// No constructor sets this, so it stays null until a caller assigns a collection.
        /// </summary>
        private ICollection<AlcoholTransactionInfoItem> transactionInfoItems;

        public ICollection<AlcoholTransactionInfoItem> TransactionInfoItems
        {
            get { return transactionInfoItems; }
            set { transactionInfoItems = value; }
        }

        protected AlcoholReturnReportItem() {}
        
        /// <summary>
        /// Producer and supplier are both User, and the two document numbers are both strings. Keep
        /// the order producer, supplier, and then transport invoice, customs declaration, because a
        /// swap compiles silently.
        /// </summary>
        public AlcoholReturnReportItem( AlcoholClass alcoholClass, User producer, User supplier, DateTime returnDate, string transportInvoiceNumber, string customsDeclarationNumber, Store store )
        {   
            this.alcoholClass = alcoholClass;
            this.producer = producer;
            this.supplier = supplier;
            this.returnDate = returnDate;
            this.transportInvoiceNumber = transportInvoiceNumber;
            this.customsDeclarationNumber = customsDeclarationNumber;
            this.store = store;
        }


        /// <summary>
        /// Sets only the return date. The class, producer, supplier, store, both numbers and the
        /// transaction entries stay null until assigned.
        /// </summary>
        public AlcoholReturnReportItem( DateTime returnDate )
        {
            this.returnDate = returnDate;
        }
    }
}
