using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Outgoing invoice document.
    /// </summary>
    [DataClass("OutgoingInvoice")]
    public class OutgoingInvoice : AbstractAssemblyWriteoffOutgoingDocument
    {
        /// <summary>
        /// Defaults to false. As with IncomingInvoice.ManualDueDate, it only matters when saving.
        /// </summary>
        [HasDefaultValue]
        private bool manualDueDate;
        /// <summary>
        /// Optional id of the linked incoming invoice. Nothing here keeps it in step with
        /// IncomingInvoice.InternalOutgoingInvoiceId.
        /// </summary>
        private Nullable<Guid> internalIncomingInvoiceId;
        private Nullable<Guid> deliveryOrderId;

        /// <summary>
        /// Creates new document in EDITED state. You must assign some store before saving the document to database.
        /// </summary>
        /// <remarks>
        /// Although this constructor is protected, use other constructor instead unless you are developing RPC module.
        /// </remarks>
        protected OutgoingInvoice()
        {
        }

        /// <summary>
        /// Creates a fairly complete document, e.g. that can be edited.
        /// Please specify id, dateIncoming and status parameters in addition to required parameters.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="dateIncoming">date of this invoice</param>
        /// <param name="documentNumber">document number</param>
        /// <param name="status">status</param>
        /// <param name="supplier"> </param>
        /// <param name="revenueAccount"> </param>
        /// <param name="revenueDebitAccount"> </param>
        /// <param name="accountTo"> </param>
        /// <param name="discountsAccount"> </param>
        public OutgoingInvoice(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status,
            [CanBeNull] User supplier,
            [CanBeNull]Account revenueAccount, [CanBeNull]Account revenueDebitAccount, [CanBeNull]Account accountTo, [CanBeNull]Account discountsAccount)
            : base(id, dateIncoming, documentNumber, status, supplier, revenueAccount, revenueDebitAccount, accountTo, discountsAccount)
        {
        }

        /// <summary>
        /// The short form passes only id, date and number. Status, supplier and accounts are left
        /// to the base class defaults.
        /// </summary>
        public OutgoingInvoice(Guid id, DateTime dateIncoming, string documentNumber)
            : base(id, dateIncoming, documentNumber)
        {
        }

        /// <summary>
        /// Whether a document should have the new dueDate on saving. Used only for saving.
        /// </summary>
        public bool ManualDueDate
        {
            get { return manualDueDate; }
            set
            {
                manualDueDate = value;
            }
        }

        /// <summary>
        /// Null when no incoming invoice is linked.
        /// </summary>
        [CanBeNull]
        public Nullable<Guid> InternalIncomingInvoiceId
        {
            get { return internalIncomingInvoiceId; }
            set
            {
                internalIncomingInvoiceId = value;
            }
        }

        /// <summary>
        /// Id of the delivery order.
        /// </summary>
        public Nullable<Guid> DeliveryOrderId
        {
            get { return deliveryOrderId; }
            set
            {
                deliveryOrderId = value;
            }
        }
    }
}
