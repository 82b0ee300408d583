/*
 * Result of an EGAIS invoice resend: a count of requests and a list of incoming invoices to
 * confirm.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EgaisResendInvoiceSendResult")]
    public class EgaisResendInvoiceSendResult
    {
        /// <summary>
        /// Created inline and exposed read-only, so the list is never null and is filled by adding
        /// items to InvoicesToConfirm.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<EgaisIncomingInvoice> invoicesToConfirm = new List<EgaisIncomingInvoice>();

        private int requestsCount;

        protected EgaisResendInvoiceSendResult()
        {
        }

        public EgaisResendInvoiceSendResult(int requestsCount)
        {
            this.requestsCount = requestsCount;
        }

        public List<EgaisIncomingInvoice> InvoicesToConfirm
        {
            get { return invoicesToConfirm; }
        }

        public int RequestsCount
        {
            get { return requestsCount; }
            set { requestsCount = value; }
        }
    }
}
