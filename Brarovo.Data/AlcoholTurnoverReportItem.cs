/*
 * Describes one line of an alcohol turnover report. It records a product, producer and store, an
 * opening balance, and a collection of transaction entries attached after construction. The
 * balance is a plain decimal, while the other members are references that may be null.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholTurnoverReportItem" )]
    public class AlcoholTurnoverReportItem
    {
        private Product product;
        private User producer;
        private Store store;
        
        /// <summary>
        /// A non-nullable decimal, so a line whose balance was never given reads 0 rather than
        /// null.
        /// </summary>
        [HasDefaultValue]
        private decimal initialBalance;

        /// <summary>
        /// No constructor sets this, so it stays null until assigned.
        /// </summary>
        private ICollection<AlcoholTransactionInfoItem> transactionInfoItems;
        
        public ICollection<AlcoholTransactionInfoItem> TransactionInfoItems
        {
            get { return transactionInfoItems; }
            set { transactionInfoItems = value; }
        }

        public Product Product
        {
            get { return product; }
            set { product = value; }
        }
        
        public User Producer
        {
            get { return producer; }
            set { producer = value; }
        }
        
        public Store Store
        {
            get { return store; }
            set { store = value; }
        }
    
        public decimal InitialBalance
        {
            get { return initialBalance; }
            set { initialBalance = value; }
        }
    
        
        protected AlcoholTurnoverReportItem() {}
        
        public AlcoholTurnoverReportItem( Product product, User producer, Store store, decimal initialBalance )
        {   
            this.product = product;
            this.producer = producer;
            this.store = store;
            this.initialBalance = initialBalance;
        }


        /// <summary>
        /// Sets only the opening balance. Product, producer and store stay null.
        /// </summary>
        public AlcoholTurnoverReportItem( decimal initialBalance )
        {
            this.initialBalance = initialBalance;
        }
    }
}
