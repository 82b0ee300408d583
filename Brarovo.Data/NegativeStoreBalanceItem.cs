using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// A class representing an item in negative store balance report.
    /// </summary>
    [DataClass("NegativeStoreBalanceItem")]
    public class NegativeStoreBalanceItem
    {
        /// <summary>
        /// Date of operations.
        /// </summary>
        private Nullable<DateTime> date;

        /// <summary>
        /// Store in which operation was performed.
        /// </summary>
        private Store store;

        /// <summary>
        /// Product in which the balance is negative.
        /// </summary>
        private Product product;

        /// <summary>
        /// Second product (for transfer positions).
        /// </summary>
        private Product secondaryProduct;

        /// <summary>
        /// Number of document (in which operation was performed).
        /// </summary>
        private String documentNumber;

        /// <summary>
        /// Type of transaction.
        /// </summary>
        private TransactionType transactionType;

        /// <summary>
        /// Amount before transaction.
        /// </summary>
        private Nullable<Decimal> amountBefore;

        /// <summary>
        /// Amount of transaction.
        /// </summary>
        private Nullable<Decimal> amount;

        /// <summary>
        /// A protected parameterless constructor, so outside code has to use the full constructor
        /// or a subclass.
        /// </summary>
        protected NegativeStoreBalanceItem()
        {
        }
        /// <summary>
        /// Creates a new item.
        /// </summary>
        /// <param name="date">Date of operations.</param>
        /// <param name="store">Store.</param>
        /// <param name="product">Product with negative balance.</param>
        /// <param name="secondaryProduct">Second product (for transfer positions).</param>
        /// <param name="documentNumber">Document number.</param>
        /// <param name="transactionType">Operation type.</param>
        /// <param name="amountBefore">Amount before operation.</param>
        /// <param name="amount">Operation amount.</param>
        public NegativeStoreBalanceItem(Nullable<DateTime> date,Store store, Product product, Product secondaryProduct,
            String documentNumber, TransactionType transactionType,
            Nullable<Decimal> amountBefore, Nullable<Decimal> amount)
        {
            // The values are stored without checks. secondaryProduct may be null for rows that are
            // not transfers.
            this.date = date;
            this.store = store;
            this.product = product;
            this.secondaryProduct = secondaryProduct;
            this.documentNumber = documentNumber;
            this.transactionType = transactionType;
            this.amountBefore = amountBefore;
            this.amount = amount;
        }

        /// <summary>
        /// Date of operations.
        /// </summary>
        public Nullable<DateTime> Date
        {
            get { return date; }
            set
            {
                date = value;
            }
        }

        /// <summary>
        /// Store in which operation was performed.
        /// </summary>
        public Store Store
        {
            get { return store; }
            set
            {
                store = value;
            }
        }

        /// <summary>
        /// Product in which the balance is negative.
        /// </summary>
        public Product Product
        {
            get { return product; }
            set
            {
                product = value;
            }
        }

        /// <summary>
        /// Second product (for transfer positions).
        /// </summary>
        public Product SecondaryProduct
        {
            get { return secondaryProduct; }
            set
            {
                secondaryProduct = value;
            }
        }

        /// <summary>
        /// Number of document (in which operation was performed).
        /// </summary>
        public String DocumentNumber
        {
            get { return documentNumber; }
            set
            {
                documentNumber = value;
            }
        }

        /// <summary>
        /// Type of transaction.
        /// </summary>
        public TransactionType TransactionType
        {
            get { return transactionType; }
            set
            {
                transactionType = value;
            }
        }

        /// <summary>
        /// Amount before transaction.
        /// </summary>
        public Nullable<Decimal> AmountBefore
        {
            get { return amountBefore; }
            set
            {
                amountBefore = value;
            }
        }

        /// <summary>
        /// Amount of transaction.
        /// </summary>
        public Nullable<Decimal> Amount
        {
            get { return amount; }
            set
            {
                amount = value;
            }
        }
    }
}
