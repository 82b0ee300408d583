/*
 * Groups one VAT invoice with the payment types and order close dates that belong to it;
 * VatInvoicePrintData keeps these groups in its original and duplicate lists.
 */
using System.Collections.Generic;
using System;

using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Orm.Linq;
namespace Brarovo.Data
{
    /// <summary>
    /// Сущность, описывающая счет-фактуру и методы оплат в заказах.
    /// </summary>
    [DataClass("VatInvoiceData")]
    public class VatInvoiceData
    {
        private VatInvoice invoice;
        private ICollection<PaymentType> paymentTypes;

        /// <summary>
        /// Holds plain DateTime values, so each stored close date is a real date and never null.
        /// </summary>
        private ICollection<DateTime> closeDates;

        protected VatInvoiceData()
        {
        }

        /// <summary>
        /// Only the invoice is set; PaymentTypes and CloseDates stay null until assigned, so code
        /// reading them must handle null.
        /// </summary>
        public VatInvoiceData(VatInvoice invoice)
        {
            this.invoice = invoice;
        }

        public VatInvoice Invoice
        {
            get { return invoice; }
            set { invoice = value; }
        }

        /// <summary>
        /// Методы оплат
        /// </summary>
        public ICollection<PaymentType> PaymentTypes
        {
            get { return paymentTypes; }
            set { paymentTypes = value; }
        }

        /// <summary>
        /// Даты закрытия заказов
        /// </summary>
        public ICollection<DateTime> CloseDates
        {
            get { return closeDates; }
            set { closeDates = value; }
        }
    }
}
