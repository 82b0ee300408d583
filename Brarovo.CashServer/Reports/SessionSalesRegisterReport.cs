/*
 * A sales register report for cash registers with no settings. It only supplies identity, name,
 * category, requirement and template.
 */
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    internal sealed class SessionSalesRegisterReport : ReportWithTemplate
    {
        public override string Id => ReportSource.CAFE_SESSION_SALES_REGISTER_REPORT._Value;

        public override string Name => ReportLocalResources.SessionSalesRegisterReportName;

        public override string Category => ReportCategories.CashRegister;

        /// <summary>
        /// CashRegisters is required, the same as for the extended register report, but here no
        /// permission check hides it.
        /// </summary>
        public override ReportRequirements Requirements => ReportRequirements.CashRegisters;

        protected override string Template => Templates.SessionSalesRegisterReport;
    }
}
