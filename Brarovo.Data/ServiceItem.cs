/*
 * Common abstract base of service document lines, extending AbstractInvoiceItem with an account
 * and a split-VAT flag and implementing WithSplitVat.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Surrogate-класс для IncomingServiceItem и OutgoingServiceItem
    /// </summary>
    [DataClass("ServiceItem")]
    public abstract class ServiceItem : AbstractInvoiceItem, WithSplitVat
    {        
        private Account account;
        /// <summary>
        /// Starts false; neither constructor sets it, so it changes only through the setter.
        /// </summary>
        [HasDefaultValue]
        private bool splitVat;

        protected ServiceItem()
        {
        }

        /// <summary>
        /// The first twelve arguments go to AbstractInvoiceItem in the same order; only the account
        /// is kept here.
        /// </summary>
        protected ServiceItem(System.Guid id, int num,
            Product product, decimal amount,
            MeasureUnit amountUnit, AbstractInvoiceDocument invoice,
            Store store, string code,
            decimal? price, decimal priceWithoutNds,
            MeasureUnit priceUnit, decimal? sum, Account account)
            : base(id, num, product, amount,
                amountUnit, invoice, store,
                code, price, priceWithoutNds, priceUnit, sum)
        {
            this.account = account;
        }

        /// <summary>
        /// Leaves the account null until Account is assigned.
        /// </summary>
        protected ServiceItem(System.Guid id, Product product, decimal amount,
            AbstractInvoiceDocument invoice, decimal priceWithoutNds) 
            : base(id, product, amount, invoice, priceWithoutNds)
        {
        }

        public Account Account
        {
            get { return account; }
            set { account = value; }
        }

        public bool SplitVat
        {
            get { return splitVat; }
            set{ splitVat = value; }
        }
    }
}
