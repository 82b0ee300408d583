/*
 * Lists the two backup modes, manual and automatic.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("BackupMode")]
    public enum BackupMode {
        MANUAL,
        AUTOMATIC,
    }
}
