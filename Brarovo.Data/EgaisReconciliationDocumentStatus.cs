/*
 * Lists reconciliation document statuses: new, in progress, completed.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EgaisReconciliationDocumentStatus")]
    public enum EgaisReconciliationDocumentStatus { 
        NEW,
        IN_PROGRESS,
        COMPLETED,
    }
}
