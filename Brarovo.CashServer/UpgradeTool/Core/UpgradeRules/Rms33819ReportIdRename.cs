/*
 * Renames legacy report identifiers in summary report settings. Each items entry whose reportId
 * text is a key of the mapping table gets the mapped value, and every other entry is left alone.
 * No mapped value is itself a key, so a second run changes nothing. The source type is returned
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS33819ReportIdRename : IEntityUpdateRule
    {
        public int Number { get { return 10; } }

        private static readonly string[] SourceTypeNames = new[]
        {
            "Brarovo.CashServer.Data.SummaryReportSettings"
        };
        public string[] SourceTypes
        {
            get
            {
                return SourceTypeNames;
            }
        }

        public string Apply(XElement xml, string sourceType)
        {
            // Several old ids map to one new id. For example, SESSION_SALES and SESSION_EXPENSE
            // both become DISH_EXPENSE_SESSION_REPORT. The table is rebuilt on each call, and a
            // duplicate key would throw ArgumentException as soon as Apply runs.
            var reportsIdCompilance = new Dictionary<string, string>
            {
                { "SALES_BY_WAITERS", "SALES_BY_WAITER_SERVER_REPORT" },
                { "SALES_BY_WAITER_SERVER", "SALES_BY_WAITER_SERVER_REPORT" },
                { "DISH_SALES", "DISH_EXPENSE_SERVER_REPORT" },
                { "SALES_BYTYPE_WITH_TAX_SESSION", "SALES_BY_TYPE_WITH_TAX_SESSION_REPORT" },
                { "SESSION_SALES", "DISH_EXPENSE_SESSION_REPORT" },
                { "SESSION_EXPENSE", "DISH_EXPENSE_SESSION_REPORT" },
                { "SALES", "SESSION_SALES_REPORT" },
                { "HOURLY", "SESSION_HOURLY_REPORT" },
                { "X", "X_REPORT" },
                { "CHEQUE_TAPE", "CHEQUE_TAPE_REPORT" },
                { "EMPLOYEE_ATTENDANCE_REPORT", "EMPLOYEES_ATTENDANCES_REPORT" },
                { "SERVER_SALES", "SERVER_SALES_REPORT" },
                { "SALES_BYTYPE_WITH_TAX_SERVER", "SALES_BY_TYPE_WITH_TAX_SERVER_REPORT" },
                { "SERVER_HOURLY", "SERVER_HOURLY_REPORT" },
                { "SESSION_DISCOUNT", "SESSION_DISCOUNT_REPORT" },
                { "SALES_BY_PAYMENT_TYPE_SERVER", "SALES_BY_PAYMENT_TYPE_SERVER_REPORT" },
                { "CAFE_SESSION_SUMMARY", "CAFE_SESSION_SUMMARY_REPORT" },
                { "SALES_BY_PAYMENT_TYPE", "SALES_BY_PAYMENT_TYPE_SESSION_REPORT" },
                { "PROBLEM_OPS", "PROBLEM_OPERATIONS_REPORT" },
                { "SUMMARY", "SUMMARY_REPORT" },
                { "CAFE_SESSION_SALES_REGISTER", "CAFE_SESSION_SALES_REGISTER_REPORT" },
                { "CAFE_SESSION_SALES_EXCTENDED_REGISTER", "CAFE_SESSION_SALES_EXTENDED_REGISTER_REPORT" },
                { "PAY_IN_OUT", "PAY_IN_OUT_REPORT" },
                { "WELDELIX_OPERATIONS", "WELDELIX_OPERATIONS_REPORT" },
                { "WELDELIX_OPERATIONS_SESSION", "WELDELIX_OPERATIONS_SESSION_REPORT" },
                { "WELDELIX_SUMMARY", "WELDELIX_SUMMARY_REPORT" },
                { "WELDELIX_SUMMARY_SESSION", "WELDELIX_SUMMARY_SESSION_REPORT" },
                { "WELDELIX_VERIFY", "WELDELIX_VERIFY_REPORT" }
            };

            // Entries without a reportId child are skipped rather than failing.
            var reportIds = xml.GetList("items")
                .Select(item => item.Element("reportId"))
                .Where(reportIdElement => reportIdElement != null);
            foreach (var reportId in reportIds)
            {
                string newReportId;
                // Lookup is exact and case-sensitive. Examples: X becomes X_REPORT, SALES becomes
                // SESSION_SALES_REPORT, and an id not in the table keeps its text.
                if (reportsIdCompilance.TryGetValue(reportId.Value, out newReportId))
                {
                    reportId.Value = newReportId;
                }
            }
            return sourceType;
        }
    }
}
