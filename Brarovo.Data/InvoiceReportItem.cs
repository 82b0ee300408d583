using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// An item of an invoice report.
    /// </summary>
    [DataClass("InvoiceReportItem")]
    public class InvoiceReportItem
    {
        /// <summary>
        /// A plain report row with no persistence id. Every field, the product included, may be
        /// null.
        /// </summary>
        private Product product;
        // Total ammount of goods.
        private Nullable<Decimal> amount;
        // Price of good.
        private Nullable<Decimal> price;
        // Without VAT.
        private Nullable<Decimal> amountWO;

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public InvoiceReportItem()
        {
        }

        /// <summary>
        /// A new instance.
        /// </summary>
        /// <param name="product">A product</param>
        /// <param name="amount">Total ammount of goods</param>
        /// <param name="price">Price of good</param>
        /// <param name="amountWO">Without VAT</param>
        public InvoiceReportItem(Product product, Nullable<Decimal> amount, Nullable<Decimal> price, Nullable<Decimal> amountWO)
        {
            // Values are stored exactly as passed. No totals or VAT are worked out from price and
            // amount.
            this.product = product;
            this.amount = amount;
            this.price = price;
            this.amountWO = amountWO;
        }

        /// <summary>
        /// A product.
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
        /// Total ammount of goods.
        /// </summary>
        public Nullable<Decimal> Amount
        {
            get { return amount; }
            set
            {
                amount = value;
            }
        }

        /// <summary>
        /// Price of good.
        /// </summary>
        public Nullable<Decimal> Price
        {
            get { return price; }
            set
            {
                price = value;
            }
        }

        /// <summary>
        /// Without VAT.
        /// </summary>
        public Nullable<Decimal> AmountWO
        {
            get { return amountWO; }
            set
            {
                amountWO = value;
            }
        }
    }
}
