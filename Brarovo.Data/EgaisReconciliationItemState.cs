/*
 * Lists where a reconciliation item appears: balance, inventory, both, or both and written off.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EgaisReconciliationItemState")]
    public enum EgaisReconciliationItemState { 
        BALANCE_ONLY,
        INVENTORY_ONLY,
        INVENTORY_AND_BALANCE,
        INVENTORY_AND_BALANCE_WRITTEN_OFF,
    }
}
