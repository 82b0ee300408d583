/*
 * A dish-expense report for a cash-register session, rendered from its template. A
 * CustomReportSettings instance seeded from the DISH_EXPENSE_SESSION_REPORT default pages is
 * refreshed from the cafe session whenever CashRegister is set. The dialog is always offered with
 * a fixed true argument. Showing and printing raise the same server expense front-end events as
 * the server-period expense report, each after the base handling has finished.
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
    internal sealed class SessionExpenseReport : ReportWithTemplate
    {
        private CustomReportSettings settings;

        private ICashRegister cashRegister;

        public override string Id => ReportSource.DISH_EXPENSE_SESSION_REPORT._Value;

        public override string Name => ReportLocalResources.SessionExpenseReportName;

        public override string Category => ReportCategories.CashRegister;

        /// <summary>
        /// The report needs cash registers, and the CashRegister setter below resolves the session
        /// from the chosen register.
        /// </summary>
        public override ReportRequirements Requirements => ReportRequirements.CashRegisters;

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // cashRegister is written before it is used as the CafeSessions index, and the
                // settings object already exists from construction.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        public override bool HasSettingsDialog => true;

        public override IReportSettings Settings
        {
            get { return settings; }
            set { settings = (CustomReportSettings) value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // Unlike the server-period reports, the last argument is fixed at true rather than
            // read from configuration.
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
        }

        public override void OnShowReport()
        {
            base.OnShowReport();
            // This raises the server expense built event, the same one the server-period expense
            // report uses, and it fires only after base.OnShowReport returns.
            Report.Services.FrontEvents.FireServerExpenseReportBuilt();
        }

        public override void OnPrintReport()
        {
            base.OnPrintReport();
            // The printed event follows a successful base print. If the base call throws, no event
            // is raised.
            Report.Services.FrontEvents.FireServerExpenseReportPrinted();
        }

        protected override string Template => Templates.SessionExpenseReport;

        public SessionExpenseReport()
        {
            // Default pages are wrapped as ReportParametersPage objects, materialized once and
            // passed to the settings read-only.
            settings = new CustomReportSettings(
                DefaultReports.GetReportFor(ReportSource.DISH_EXPENSE_SESSION_REPORT).GetPagesNullSafe()
                    .Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
        }
    }
}
