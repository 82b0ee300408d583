/*
 * Row of the detailed VAT-invoice report that pairs an invoice with its customer and a storno
 * flag; VatInvoiceReportData gathers these rows in its DetailedItems list.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Запись научета для 7 формы письма 845.
    /// </summary>
    [DataClass("DetailedVatInvoiceReportItem")]
    public class DetailedVatInvoiceReportItem
    {
        private DetailedVatInvoice invoice;
        private Customer customer;
        private bool storned;

        protected DetailedVatInvoiceReportItem()
        {
        }

        /// <summary>
        /// Stores the three values as given; nothing here checks invoice or customer for null.
        /// </summary>
        public DetailedVatInvoiceReportItem(DetailedVatInvoice invoice, Customer customer, bool storned)
        {
            this.invoice = invoice;
            this.customer = customer;
            this.storned = storned;
        }

        public DetailedVatInvoice Invoice
        {
            get { return invoice; }
            set { invoice = value; }
        }

        public Customer Customer
        {
            get { return customer; }
            set { customer = value; }
        }

        public bool Storned
        {
            get { return storned; }
            set { storned = value; }
        }
    }
}
