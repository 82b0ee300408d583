/*
 * An extended sales register report for cash registers, without settings. It is built from its
 * template, and it is listed only for users whose active session carries a specific permission.
 */
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    internal sealed class SessionSalesExtendedRegisterReport : ReportWithTemplate
    {
        public override string Id => ReportSource.CAFE_SESSION_SALES_EXTENDED_REGISTER_REPORT._Value;

        public override string Name => ReportLocalResources.SessionSalesExctendedRegisterReportName;

        public override string Category => ReportCategories.CashRegister;

        public override ReportRequirements Requirements => ReportRequirements.CashRegisters;

        /// <summary>
        /// The permission is checked on every read against the current user's permissions in the
        /// active session, so it reflects a change of user without recreating the report.
        /// </summary>
        public override bool IsReportVisible => Report.ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_VIEW_REGISTER_EXT_REPORT);

        protected override string Template => Templates.SessionSalesExtendedRegisterReport;
    }
}
