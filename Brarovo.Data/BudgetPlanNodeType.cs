/*
 * Lists budget plan node types: a group, an account, or one of three monthly figures.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("BudgetPlanNodeType")]
    public enum BudgetPlanNodeType {
        GROUP, ACCOUNT, MONTHLY_INCOME, MONTHLY_CHEQUES_NUM, MONTHLY_AVERAGE_CHEQUE
    }
}
