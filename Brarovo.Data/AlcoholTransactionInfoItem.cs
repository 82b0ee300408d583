/*
 * Describes one alcohol stock movement. It holds separate debit and credit amounts, the product,
 * supplier, producer, an optional date and a transaction type. The turnover, income and return
 * report lines hold collections of these, and the journal item extends it. All values are plain
 * fields with no validation.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholTransactionInfoItem" )]
    public class AlcoholTransactionInfoItem
    {
        
        /// <summary>
        /// Debit and credit are separate nullable amounts. Nothing here requires exactly one of
        /// them, or either, to be set.
        /// </summary>
        private decimal? debitAmount;
    
        
        public decimal? DebitAmount
        {
            get { return debitAmount; }
            set { debitAmount = value; }
        }
        
        
        private decimal? creditAmount;
    
        
        public decimal? CreditAmount
        {
            get { return creditAmount; }
            set { creditAmount = value; }
        }
        
        
        private Product product;
        
        public Product Product
        {
            get { return product; }
            set { product = value; }
        }
        
        private User supplier;
        
        public User Supplier
        {
            get { return supplier; }
            set { supplier = value; }
        }
        
        private User producer;
        
        public User Producer
        {
            get { return producer; }
            set { producer = value; }
        }
        
    
        private DateTime? date;
        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }
    
        
        private TransactionType transactionType;
        
        public TransactionType TransactionType
        {
            get { return transactionType; }
            set { transactionType = value; }
        }
        
        /// <summary>
        /// Protected, so outside code and the journal item's public constructor go through the full
        /// constructor below.
        /// </summary>
        protected AlcoholTransactionInfoItem() {}
        
        /// <summary>
        /// The parameter order differs from the field order: the transaction type sits between
        /// supplier and producer. Supplier and producer are both User, so passing them in the wrong
        /// positions compiles without error.
        /// </summary>
        public AlcoholTransactionInfoItem( decimal? debitAmount, decimal? creditAmount, Product product, User supplier, TransactionType transactionType, User producer, DateTime? date )
        {   
            this.debitAmount = debitAmount;
            this.creditAmount = creditAmount;
            this.product = product;
            this.supplier = supplier;
            this.transactionType = transactionType;
            this.producer = producer;
            this.date = date;
        }
    }
}
