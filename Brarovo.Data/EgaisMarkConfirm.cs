/*
 * Mark confirmation document built on EgaisAbstractDocument that implements EgaisTerminalLockable.
 * It records a mark confirm status, a sourceRarId string, an egaisInvoiceId Guid and the Terminal
 * that holds the lock. Both public constructors set the same three fields and differ only in
 * whether a department id reaches the base. No constructor sets the lock.
 */
using System; 
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisMarkConfirm")]
    public class EgaisMarkConfirm : EgaisAbstractDocument, EgaisTerminalLockable {        
        [Brarovo.Framework.Data.NotNullField]
        [Brarovo.Framework.Data.HasDefaultValue]
        private string sourceRarId = "";

        /// <summary>
        /// Has no default, so after the protected constructor it holds null until MarkStatus is
        /// set.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField]
        private EgaisMarkConfirmStatus markStatus;
        
        /// <summary>
        /// A plain Guid, so without an assigned value it is Guid.Empty rather than null.
        /// </summary>
        private System.Guid egaisInvoiceId;

        /// <summary>
        /// Starts null, and only the LockedByTerminal setter changes it, without any check.
        /// </summary>
        private Terminal lockedByTerminal;

        protected EgaisMarkConfirm() {}
        public EgaisMarkConfirm(System.Guid id, System.Nullable<System.Guid> departmentId, EgaisMarkConfirmStatus markStatus, string sourceRarId, System.Guid egaisInvoiceId) : base(id, departmentId) {
            this.markStatus = markStatus;
            this.sourceRarId = sourceRarId;
            this.egaisInvoiceId = egaisInvoiceId;
        }
        public EgaisMarkConfirm(System.Guid id, EgaisMarkConfirmStatus markStatus, string sourceRarId, System.Guid egaisInvoiceId) : base(id) {
            this.markStatus = markStatus;
            this.sourceRarId = sourceRarId;
            this.egaisInvoiceId = egaisInvoiceId;
        }
        
        public EgaisMarkConfirmStatus MarkStatus { 
            get {
                return this.markStatus;
            }
            set {
                 if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.markStatus = value;
            }
        }

        public string SourceRarId {
            get {
                return this.sourceRarId;
            }
            set {
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.sourceRarId = value;
            }
        }
        
        public System.Guid EgaisInvoiceId { 
            get {
                return this.egaisInvoiceId;
            }
            set {
                 this.egaisInvoiceId = value;
            }
        }

        public Terminal LockedByTerminal {
            get {
                return this.lockedByTerminal;
            }
            set {
                this.lockedByTerminal = value;
            }
        }
    }
}
