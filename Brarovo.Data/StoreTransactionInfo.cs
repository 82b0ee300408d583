/*
 * Carries one stock movement record: a store, a product, and three nullable decimals for amount,
 * sum and total amount before. The public constructor sets every field, and plain setters can
 * overwrite any of them. No check ties the values together, so a null amount next to a set sum is
 * kept exactly as given.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StoreTransactionInfo")]
    public class StoreTransactionInfo
    {
        #region Constructors

        protected StoreTransactionInfo() {
        }

        /// <summary>
        /// All three decimals accept null, so a caller can omit any of them independently.
        /// </summary>
        public StoreTransactionInfo(Store store, Product product, Decimal? amount, Decimal? sum, Decimal? totalAmountBefore)
        {
            this.store = store;
            this.product = product;
            this.amount = amount;
            this.sum = sum;
            this.totalAmountBefore = totalAmountBefore;            
        }

        #endregion

        private Store store;
        public Store Store
        {
            get { return store; }
            set { store = value; }
        }

        private Product product;
        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        private Decimal? amount;
        public Decimal? Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        private Decimal? sum;
        public Decimal? Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        private Decimal? totalAmountBefore;
        public Decimal? TotalAmountBefore
        {
            get { return totalAmountBefore; }
            set { totalAmountBefore = value; }
        }
    }
}
