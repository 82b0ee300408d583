/*
 * Lists EGAIS result statuses: accepted or rejected.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EgaisResultStatus")]
    public enum EgaisResultStatus {
        ACCEPTED,
        REJECTED,
    }
}
