using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Incoming invoice document.
    /// </summary>
    [DataClass("IncomingInvoice")]
    public class IncomingInvoice :
        AbstractIncomingDocument, PartiallyProcessableDocument, ManualOrAutomaticDocument, ProducerDocument
    {
        /// <summary>
        /// Carries the HasDefaultValue marker, so the field starts at false when the serialized
        /// form omits it. Per the property doc it affects saving only and is never used to compute
        /// anything in this class.
        /// </summary>
        [HasDefaultValue]
        private bool manualDueDate;
        // System-generated fields
        private string transportInvoiceNumber;

        /// <summary>
        /// Deprecated field used for moving postings in Java code.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private Nullable<Guid> internalOutgoingInvoiceId;

        // Generation-specific fields
        [HasDefaultValue]
        private bool automatic;

        // Source session ID.
        private Nullable<Guid> sessionId;

        /// <summary>
        /// Defaults to false. It is a plain flag with no link to Automatic or SessionId; nothing
        /// here keeps these three in step.
        /// </summary>
        [HasDefaultValue]
        private bool boughtAtFront;

        /// <summary>
        /// Defaults to false. This is the document-level switch; items mark their own expense rows
        /// through IncomingInvoiceItem.IsAdditionalExpense.
        /// </summary>
        [HasDefaultValue]
        private bool isAdditionalExpensesBySum;

        /// <summary>
        /// Starts as true through the initializer, so a document built by any constructor is
        /// editable until something clears the flag. It is declared HasDefaultValue, so a missing
        /// value reads as true, not false.
        /// </summary>
        [HasDefaultValue]
        private bool editable = true;

        /// <summary>
        /// Creates new document in EDITED state. You must assign some store before saving the document to database.
        /// </summary>
        /// <remarks>
        /// Although this constructor is public, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.
        /// </remarks>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
                  "because it is intended for RPC purposes only.")]
        public IncomingInvoice()
        {
        }

        /// <summary>
        /// Creates new document in NEW state without header necessary for editing it. You typically use this document
        /// when you just want to book some good without standard use of this document, e.g. if you want create this
        /// document because you need to fill remainders of some store with particular goods
        /// and it is more convenient to do it by "booking invoice" than by "inventory", or if you have a document from
        /// external system that is more a "notification" than an invoice, e.g. notification that in this store goods
        /// were written off and now we have to write off these goods from remainders in our system as well.
        /// There is no way to repeal this document automatically, because the document has no
        /// header, but it can be repealed manually after adding a revocation note.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="dateIncoming">date of this invoice, where the goods were received</param>
        /// <param name="documentNumber">document number (optional)</param>
        /// <param name="status">status</param>
        /// <param name="supplier">supplier (optional)</param>
        public IncomingInvoice(Guid id, DateTime dateIncoming, [CanBeNull] string documentNumber, DocumentStatus status,
            [CanBeNull] User supplier) : base(id, dateIncoming, documentNumber, status, supplier)
        {
        }

        /// <summary>
        /// <para>
        /// Creates new document in EDITED state, which must be associated with some store before saving
        /// in order to allow editing it.
        /// </para>
        /// 
        /// <para>
        /// You often use this document when you need to book some good without all necessary fields. For example,
        /// this is the case if you want to create an invoice in order to book a good in some store
        /// so that it fills some store remainders, particularly
        /// if it is much more convenient to to book an invoice than to do inventory of store goods later.
        /// </para>
        /// 
        /// <para>
        /// Another case when this document is useful is when you get external log records informing that
        /// some good is gone in this store, e.g. goods in this store were already written off from remainders in
        /// external system, and now you need to write off these goods from remainders in
        /// our system as well. 
        /// </para>
        /// 
        /// <para>
        /// You cannot create and repeal documents in automatic mode through Communicator API.
        /// But you can repeal such documents later manually.
        /// </para>
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="dateIncoming">the date when an invoice comes</param>
        /// <param name="documentNumber">number of a document</param>
        public IncomingInvoice(Guid id, DateTime dateIncoming, [CanBeNull] String documentNumber)
            : base(id, dateIncoming, documentNumber)
        {
        }

        /// <summary>
        /// Whether a document should have the new dueDate on saving. Used only for saving.
        /// </summary>
        public bool ManualDueDate
        {
            // The accessors are plain pass-throughs with no checks, so any consistency between
            // these flags is up to the caller.
            get { return manualDueDate; }
            set
            {
                manualDueDate = value;
            }
        }

        /// <summary>
        /// Number of transport invoice.
        /// </summary>
        [CanBeNull]
        public String TransportInvoiceNumber
        {
            get { return transportInvoiceNumber; }
            set
            {
                transportInvoiceNumber = value;
            }
        }
        
        /// <summary>
        /// Deprecated internal invoice document ID.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        [CanBeNull]
        public Nullable<Guid> InternalOutgoingInvoiceId
        {
            get { return internalOutgoingInvoiceId; }
            set
            {
                internalOutgoingInvoiceId = value;
            }
        }

        /// <summary>
        /// Whether the document is editable.
        /// </summary>
        public bool Editable
        {
            get { return editable; }
            set
            {
                editable = value;
            }
        }

        /// <summary>
        /// Whether the document is generated automatically in cashier session.
        /// </summary>
        public bool Automatic
        {
            get { return automatic; }
            set
            {
                automatic = value;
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
        /// Indicates if documents was bought at Front.
        /// </summary>
        public bool BoughtAtFront
        {
            get { return boughtAtFront; }
            set
            {
                boughtAtFront = value;
            }
        }

        /// <summary>
        /// Indicates if additional expenses are bought by sum.
        /// </summary>
        public bool IsAdditionalExpensesBySum
        {
            get { return isAdditionalExpensesBySum; }
            set
            {
                isAdditionalExpensesBySum = value;
            }
        }
    }
}
