/*
 * Lists the column groups of an employee report, from schedule and attendance to sales, penalties,
 * bonuses, additions and deductions, with NONE first.
 */
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    [DataClassAttribute("EmployeeReportColumnGroup")]
    public enum EmployeeReportColumnGroup {
        NONE,
        SCHEDULE,
        ATTENDANCE,
        ROLE,
        SALES,
        TRANSACTIONS,
        PENALTY,
        BONUS,
        TARIFF,
        ADDITIONS,
        DEDUCTIONS,
    }
}
