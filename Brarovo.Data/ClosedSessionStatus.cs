/*
 * Lists closed session states; UNACCEPTED is first and so is the default.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("ClosedSessionStatus")]
    public enum ClosedSessionStatus {
        UNACCEPTED,
        ACCEPTED,
        HASWARNINGS,
    }
}
