using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Internal transfer document.
    /// </summary>
    [DataClass("InternalTransfer")]
    public class InternalTransfer : AbstractStorePairDocument, PartiallyProcessableDocument, ManualOrAutomaticDocument
    {
        /// <summary>
        /// Readonly and built empty, so Items is never null. The list can be changed in place but
        /// never replaced.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<InternalTransferItem> items = new List<InternalTransferItem>();

        /// <summary>
        /// Both source links are optional. The property docs say each stays null when no such
        /// source document exists.
        /// </summary>
        private Nullable<Guid> idProductionOrder;
        private Nullable<Guid> idPreparedRegisterDocument;

        /// <summary>
        /// Tri-state like IncomingReturnedInvoice.IsAutomatic. It starts false, but the setter also
        /// accepts null.
        /// </summary>
        [HasDefaultValue]
        private Nullable<bool> isAutomatic = false;

        /// <summary>
        /// Source cashier session ID.
        /// </summary>
        private Nullable<Guid> sessionId;

        /// <summary>
        /// Deprecated. Use <tt>SessionId</tt>.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private Nullable<Guid> operationalDayId;

        /// <summary>
        /// Starts as true. The setter accepts null, so readers must handle HasValue == false.
        /// </summary>
        [HasDefaultValue]
        private Nullable<bool> editable = true;

        /// <summary>
        /// Creates new document in EDITED state.
        /// </summary>
        /// <remarks>
        /// Although this constructor is protected, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.
        /// </remarks>
        protected InternalTransfer()
        {
        }

        /// <summary>
        /// Creates new document in NEW state without header necessary for editing it. You typically use this document
        /// when you just want to book some good without standard use of this document.
        /// If this document is completely repealed (not partly processed),
        /// it can be repealed automatically (by adding a revocation note) on repealing
        /// the document that caused its creation. If this document is processed, it cannot be repealed automatically
        /// but only manually after adding a revocation note.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="dateIncoming">date of this invoice, where the goods were received</param>
        /// <param name="documentNumber">document number (optional)</param>
        /// <param name="status">status</param>
        /// <param name="storeFrom">source storage of goods</param>
        /// <param name="storeTo">destination storage of goods</param>
        public InternalTransfer(Guid id, DateTime dateIncoming, [CanBeNull] string documentNumber, DocumentStatus status,
            [NotNull] Store storeFrom, [NotNull] Store storeTo) : base(id, dateIncoming, documentNumber, status, storeFrom, storeTo)
        {
        }

        /// <summary>
        /// <para>
        /// Creates new document in EDITED state, which must be associated with some stores
        /// in order to give editing it another try.
        /// </para>
        /// 
        /// <para>
        /// You often use this document when you need to book some good without all necessary fields.
        /// For example, on repealing some document you find its partially repealed. In such case a document is
        /// created in editable state with its status specified as PROCESSED.
        /// </para>
        /// 
        /// <para>
        /// Another example is when you want to create a document in order to book a good in some store
        /// so that it fills some store remainders.
        ///</para>
        /// 
        /// <para>
        /// You cannot create and repeal documents in automatic mode through Communicator API.
        /// But you can repeal such documents later manually.
        /// </para>
        /// </summary>
        /// <param name="id"></param>
        /// <param name="dateIncoming"></param>
        /// <param name="documentNumber"></param>
        public InternalTransfer(Guid id, DateTime dateIncoming, [CanBeNull] String documentNumber)
            : base(id, dateIncoming, documentNumber)
        {
        }

        /// <summary>
        /// Set the system identifier of the production order, if this document was created on the basis of it.
        /// Otherwise, it remains null.
        /// </summary>
        [CanBeNull]
        public Nullable<Guid> IdProductionOrder
        {
            get { return idProductionOrder; }
            set
            {
                idProductionOrder = value;
            }
        }

        /// <summary>
        /// Set the system identifier of the prepared register document, if this document was created on the basis of it.
        /// Otherwise, it remains null.
        /// </summary>
        [CanBeNull]
        public Nullable<Guid> IdPreparedRegisterDocument
        {
            get { return idPreparedRegisterDocument; }
            set
            {
                idPreparedRegisterDocument = value;
            }
        }

        /// <summary>
        /// Document positions list.
        /// </summary>
        [NotNull]
        public List<InternalTransferItem> Items
        {
            get { return items; }
        }
        
        /// <summary>
        /// Source cashier session ID.
        /// </summary>
        [CanBeNull]
        public Nullable<Guid> SessionId
        {
            get { return sessionId; }
            set
            {
                sessionId = value;
            }
        }

        /// <summary>
        /// Deprecated.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        [CanBeNull]
        public Nullable<Guid> OperationalDayId
        {
            get { return operationalDayId; }
            set
            {
                operationalDayId = value;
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
        /// Whether the document is editable.
        /// </summary>
        [CanBeNull]
        public Nullable<bool> Editable
        {
            get { return editable; }
            set { editable = value; }
        }
    }
}
