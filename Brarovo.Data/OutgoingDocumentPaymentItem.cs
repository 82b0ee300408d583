using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Item of outgoing invoice payment document.
    /// </summary>
    [DataClass("OutgoingDocumentPaymentItem")]
    public class OutgoingDocumentPaymentItem : AbstractDocumentPaymentItem
    {
        /// <summary>
        /// Creates an item of outgoing invoice payment document.
        /// </summary>
        /// <remarks>Although this constructor is protected, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.</remarks>
        protected OutgoingDocumentPaymentItem()
        {
        }

        /// <summary>
        /// Creates an item of outgoing invoice payment document.
        /// </summary>
        /// <param name="document">Invoice document.</param>
        /// <param name="sum">Sum.</param>
        /// <param name="date">Payment date.</param>
        /// <param name="accountFrom">Source account.</param>
        /// <param name="cashFlowCategory">Cashflow category.</param>
        public OutgoingDocumentPaymentItem(AbstractInvoiceDocument document, decimal? sum, DateTime? date, Account accountFrom, CashFlowCategory cashFlowCategory) : base(document, sum, date, accountFrom, cashFlowCategory)
        {
        }
    }
}
