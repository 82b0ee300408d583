/*
 * Describes one line of an alcohol income report. It records the alcohol class, producer,
 * supplier, an optional date, the transport invoice and customs declaration numbers, and the
 * store. Transaction entries are attached after construction. Each value is a plain field behind a
 * get/set property with no validation, so any reference or nullable member can be null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholIncomeReportItem" )]
    public class AlcoholIncomeReportItem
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
        
    
        private DateTime? date;
        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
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
        /// No constructor sets this, so it stays null until a caller assigns a collection, and
        /// readers must allow for null.
        /// </summary>
        private ICollection<AlcoholTransactionInfoItem> transactionInfoItems;

        public ICollection<AlcoholTransactionInfoItem> TransactionInfoItems
        {
            get { return transactionInfoItems; }
            set { transactionInfoItems = value; }
        }

        /// <summary>
        /// Protected, so code outside this class and its subclasses has to use the full constructor
        /// below.
        /// </summary>
        protected AlcoholIncomeReportItem() {}
        
        /// <summary>
        /// Producer and supplier are both User, and the two document numbers are both strings.
        /// Swapping either adjacent pair compiles without error. The order is producer then
        /// supplier, and transport invoice then customs declaration.
        /// </summary>
        public AlcoholIncomeReportItem( AlcoholClass alcoholClass, User producer, User supplier, DateTime? date, string transportInvoiceNumber, string customsDeclarationNumber, Store store )
        {   
            this.alcoholClass = alcoholClass;
            this.producer = producer;
            this.supplier = supplier;
            this.date = date;
            this.transportInvoiceNumber = transportInvoiceNumber;
            this.customsDeclarationNumber = customsDeclarationNumber;
            this.store = store;
        }
    }
}
