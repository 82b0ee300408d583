using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Document on returning some goods by a firm to another supplier who bought these goods earlier
    /// (e.g. goods are to some degree defective and were reforwarded by the firm to its customers,
    /// but customers returned them to the firm because of defects/expiration/etc.).
    /// </summary>
    [DataClass("IncomingReturnedInvoice")]
    public class IncomingReturnedInvoice : AbstractOutgoingDocument, ProducerDocument, PartiallyProcessableDocument, ManualOrAutomaticDocument
    {
        /// <summary>
        /// Id of the outgoing invoice.
        /// </summary>
        private Nullable<Guid> outgoingInvoiceId;

        /// <summary>
        /// The nullable bool gives three states, unlike IncomingInvoice.Automatic. The initializer
        /// sets false, but the setter accepts null, so readers must treat null as its own case.
        /// </summary>
        [HasDefaultValue]
        private Nullable<bool> isAutomatic = false;
        
        /// <summary>
        /// Source cashier session ID.
        /// </summary>
        private Nullable<Guid> sessionId;

        // Mode of processing a return (return dich as service, return good as dich, do not return good at all).
        [NotNullField]
        private IncomingReturnedInvoiceProcessingMode processingMode;

        /// <summary>
        /// Starts as true, and a null can be assigned. Code that reads it should not take Value
        /// without checking first.
        /// </summary>
        [HasDefaultValue]
        private Nullable<bool> editable = true;

        /// <summary>
        /// Creates new document in EDITED state. You must assign some store before saving the document to database.
        /// </summary>
        /// <remarks>
        /// Although this constructor is protected, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.
        /// </remarks>
        protected IncomingReturnedInvoice()
        {
        }

        /// <summary>
        /// Creates a document that returns goods from the document with the given number. can create a document only
        /// from scratch, because it is a derived class to create it from another document use
        /// <code>FromBaseDocumentForCreation</code>.
        /// <para/>
        /// Please specify id, dateIncoming, status, account and processingMode parameters.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="dateIncoming"></param>
        /// <param name="documentNumber"></param>
        /// <param name="status"></param>
        /// <param name="supplier"></param>
        /// <param name="revenueAccount"> </param>
        /// <param name="revenueDebitAccount"> </param>
        /// <param name="accountTo"></param>
        /// <param name="discountsAccount"></param>
        /// <param name="outgoingInvoiceId"></param>
        /// <param name="processingMode"> </param>
        public IncomingReturnedInvoice(Guid id, DateTime dateIncoming, [CanBeNull] String documentNumber, DocumentStatus status,
            [CanBeNull] User supplier,
            [CanBeNull]Account revenueAccount, [CanBeNull]Account revenueDebitAccount, [CanBeNull]Account accountTo, [CanBeNull]Account discountsAccount,
            [CanBeNull]Nullable<Guid> outgoingInvoiceId,
            [NotNull] IncomingReturnedInvoiceProcessingMode processingMode)
            : base(id, dateIncoming, documentNumber, status, supplier, revenueAccount, revenueDebitAccount, accountTo, discountsAccount)
        {
            this.outgoingInvoiceId = outgoingInvoiceId;
            // The constructor does not check for null, even though the parameter is marked
            // NotNull. A null here is stored as is and bypasses the throw in the ProcessingMode
            // setter.
            this.processingMode = processingMode;
        }

        /// <summary>
        /// Creates a document that returns goods from the document with the given number. can create a document only
        /// from scratch, because it is a derived class to create it from another document use
        /// <code>FromBaseDocumentForCreation</code>.
        /// <para/>
        /// Please specify id, dateIncoming, status, account and processingMode parameters.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="dateIncoming">the date when an invoice comes</param>
        /// <param name="documentNumber">number of a document</param>
        /// <param name="processingMode"> </param>
        public IncomingReturnedInvoice(Guid id, DateTime dateIncoming, [CanBeNull] String documentNumber,
            [NotNull] IncomingReturnedInvoiceProcessingMode processingMode)
            : base(id, dateIncoming, documentNumber)
        {
            // The short constructor sets only the mode. OutgoingInvoiceId and the accounts stay
            // unset.
            this.processingMode = processingMode;
        }

        /// <summary>
        /// Id of the outgoing invoice.
        /// </summary>
        public Nullable<Guid> OutgoingInvoiceId
        {
            get { return outgoingInvoiceId; }
            set
            {
                outgoingInvoiceId = value;
            }
        }

        /// <summary>
        /// Whether the document is generated automatically in cashier session.
        /// </summary>
        public Nullable<bool> IsAutomatic
        {
            get { return isAutomatic; }
            set
            {
                isAutomatic = value;
            }
        }

        /// <summary>
        /// Source cashier session ID.
        /// </summary>
        public Nullable<Guid> SessionId
        {
            get { return sessionId; }
            set
            {
                sessionId = value;
            }
        }

        /// <summary>
        /// Whether the document is editable.
        /// </summary>
        [CanBeNull]
        public Nullable<bool> Editable
        {
            get { return editable; }
            set { editable = value; }
        }

        /// <summary>
        /// Mode of processing a return (return dich as service etc.).
        /// </summary>
        [NotNull]
        public IncomingReturnedInvoiceProcessingMode ProcessingMode
        {
            get { return processingMode; }
            set
            {
                // Enforces the NotNullField contract on assignment. Only property writes are
                // checked; constructors write the field directly.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                processingMode = value;
            }
        }
    }
}
