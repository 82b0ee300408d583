/*
 * Lists how a budget plan item's value is given: absolute, percent or automatic.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("BudgetPlanItemValueType")]
    public enum BudgetPlanItemValueType {
        ABSOLUTE, PERCENT, AUTOMATIC
    }
}
