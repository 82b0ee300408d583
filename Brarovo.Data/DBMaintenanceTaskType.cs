/*
 * Lists database maintenance tasks: backup, index rebuild, restart, several clean-ups, shrinking,
 * and NOTHING as the last member.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("DBMaintenanceTaskType")]
    public enum DBMaintenanceTaskType {
        BACKUP,
        REBUILDINDEX,
        RESTART,
        CLEARLOG,
        CLEARDB,
        CLEAREVENTS,
        CLEARSAVEDIMAGE,
        SHRINKDATABASE,
        NOTHING,
    }
}
