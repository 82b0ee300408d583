/*
 * Incoming service document, a BaseService that adds a required revenue credit account, nullable
 * automatic and editable flags and an optional session id. Both public constructors take the
 * credit account; the shorter one omits status and supplier when calling BaseService.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using System.Data.Linq.Mapping;
using System;

namespace Brarovo.Data 
{
    /// <summary>
    /// Поступление-услуга
    /// </summary>
    [DataClass("IncomingService")]
    public class IncomingService : BaseService, PartiallyProcessableDocument, ManualOrAutomaticDocument
    {		
        /// <summary>
        /// The public setter refuses null for this field.
        /// </summary>
        [NotNullField]
        private Account revenueCreditAccount;
        /// <summary>
        /// Starts false; being nullable, it can later be set to null as well as to true or false.
        /// </summary>
        [HasDefaultValue]
        private bool? isAutomatic = false;
        /// <summary>
        /// Starts true and is likewise nullable.
        /// </summary>
        [HasDefaultValue]
        private bool? editable = true;
        /// <summary>
        /// Stays null unless assigned; neither constructor sets it.
        /// </summary>
        private Guid? sessionId;

        protected IncomingService()
        {
        }

        public IncomingService(Guid id, DateTime dateIncoming,
            string documentNumber, DocumentStatus status,
            User supplier, Account revenueCreditAccount)
            : base(id, dateIncoming, documentNumber, status, supplier)
        {
            this.revenueCreditAccount = revenueCreditAccount;
        }

        public IncomingService(Guid id, DateTime dateIncoming,
            string documentNumber, Account revenueCreditAccount)
            : base(id, dateIncoming, documentNumber)
        {
            this.revenueCreditAccount = revenueCreditAccount;
        }

        [NotNull]
        public Account RevenueCreditAccount 
        {
            get { return revenueCreditAccount; }
            set {
                // A null argument throws ArgumentNullException naming "value" and leaves the
                // previous account in place.
                if (value == null) {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                revenueCreditAccount = value; 
            }
        }

        public bool? IsAutomatic 
        {
            get { return isAutomatic; }
            set { isAutomatic = value; }
        }

        public bool? Editable
        {
            get { return editable; }
            set { editable = value; }
        }

        public Guid? SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }
        }
}
