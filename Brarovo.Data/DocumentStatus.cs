/*
 * Lists document statuses: new, processed or deleted.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("DocumentStatus")]
    public enum DocumentStatus {
        NEW,
        PROCESSED,
        DELETED,
    }
}
