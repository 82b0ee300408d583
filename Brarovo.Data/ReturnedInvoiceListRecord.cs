/*
 * Extends the outgoing-document row with a text caption naming the incoming invoice that a return
 * refers to. The constructor forwards its first twenty-three arguments to
 * OutgoingDocumentListRecord unchanged and stores the caption last. The caption is a plain string
 * rather than a reference, so nothing keeps it in step if the incoming invoice changes.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка в списке возвращенной накладной
    /// </summary>
    [DataClassAttribute("ReturnedInvoiceListRecord")]
    public class ReturnedInvoiceListRecord : OutgoingDocumentListRecord
    {
        /// <summary>
        /// Null after the protected constructor; any string, including an empty one, is accepted.
        /// </summary>
        private string incomingInvoiceCaption;

        protected ReturnedInvoiceListRecord() : base()
        {
        }

        /// <summary>
        /// Parameter order mirrors OutgoingDocumentListRecord. Because revenueAccount and
        /// expenseAccount share one type, swapping them still compiles and silently misfiles the
        /// two accounts.
        /// </summary>
        public ReturnedInvoiceListRecord(
            Guid? documentID,
            DateTime? date,
            string number,
            DocumentType type,
            bool processed,
            bool deleted,
            DateTime? dateCreated,
            DateTime? dateModified,
            User userCreated,
            User userModified,
            string comment,
            string documentSummary,
            User counteragent,
            Store storeFrom,
            Store storeTo,
            decimal? amount,
            decimal? sumWithoutNds,
            decimal? sum,
            bool isAutomatic,
            bool disableUserSaving,
            Store store,
            Account revenueAccount,
            Account expenseAccount,
            string incomingInvoiceCaption)
            : 
            base(
                documentID,
                date,
                number,
                type,
                processed,
                deleted,
                dateCreated,
                dateModified,
                userCreated,
                userModified,
                comment,
                documentSummary,
                counteragent,
                storeFrom,
                storeTo,
                amount,
                sumWithoutNds,
                sum,
                isAutomatic,
                disableUserSaving,
                store,
                revenueAccount,
                expenseAccount)
        {
            this.incomingInvoiceCaption = incomingInvoiceCaption;
        }

        /// <summary>
        /// Идентификатор приходной накладной, к которой относится возврат
        /// </summary>
        public string IncomingInvoiceCaption
        {
            get
            {
                return incomingInvoiceCaption;
            }
            set
            {
                incomingInvoiceCaption = value;
            }
        }
    }
}
