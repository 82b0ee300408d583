/*
 * A dish sales report for a cash-register session with its own chapter name, rendered from a
 * template. The CustomReportSettings object is built from the SESSION_SALES_REPORT default pages
 * before any other member can run, and assigning CashRegister refreshes it from that register's
 * cafe session. The dialog is always available and receives the same settings instance with a
 * fixed true argument.
 */
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Api;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    internal sealed class SessionSalesReport : ReportWithTemplate
    {
        private CustomReportSettings settings;

        private ICashRegister cashRegister;

        public override string Id => ReportSource.SESSION_SALES_REPORT._Value;

        public override string Name => ReportLocalResources.SalesReportName;

        /// <summary>
        /// The chapter name is taken from the dish sales resource rather than the report name
        /// resource.
        /// </summary>
        public override string ChapterName => ReportLocalResources.DishSalesReportChapterName;

        public override string Category => ReportCategories.CashRegister;

        public override ReportRequirements Requirements => ReportRequirements.CashRegisters;

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // The register has to be stored before it serves as the key into CafeSessions. The
                // settings were created by the constructor, so this call has a target.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        public override bool HasSettingsDialog => true;

        public override IReportSettings Settings
        {
            get { return settings; }
            // Assigning any IReportSettings other than CustomReportSettings throws
            // InvalidCastException; null is stored.
            set { settings = (CustomReportSettings) value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // true is passed as the last argument regardless of configuration, and the view
            // manager's boolean is returned as is.
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
        }

        protected override string Template => Templates.SessionSalesReport;

        public SessionSalesReport()
        {
            // Each default page is wrapped as a ReportParametersPage, and the list is built once
            // and exposed read-only to the settings.
            settings = new CustomReportSettings(
                DefaultReports.GetReportFor(ReportSource.SESSION_SALES_REPORT).GetPagesNullSafe()
                    .Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
        }
    }
}
