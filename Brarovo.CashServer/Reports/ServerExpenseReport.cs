/*
 * A dish-expense report over a server period, rendered from a template. Its CustomReportSettings
 * come from the default pages for DISH_EXPENSE_SERVER_REPORT and are refreshed whenever a cash
 * register is assigned. The settings dialog is always offered, and the period flag from
 * configuration is forwarded to it instead. Showing or printing the report first runs the base
 * behaviour and then raises a matching front-end event.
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
    internal sealed class ServerExpenseReport : ReportWithTemplate
    {
        private CustomReportSettings settings;

        private ICashRegister cashRegister;

        public override string Id => ReportSource.DISH_EXPENSE_SERVER_REPORT._Value;

        public override string Name => ReportLocalResources.DishExpenseReportName;

        public override string Category => ReportCategories.DishExpense;

        public override ReportRequirements Requirements => ReportRequirements.None;

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // The order matters: the field has to hold the new register before it is used as
                // the CafeSessions key. The settings have to exist already, which the constructor
                // ensures.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        /// <summary>
        /// The dialog is available unconditionally here, unlike reports that gate it on
        /// CanSelectPeriodInServerReports.
        /// </summary>
        public override bool HasSettingsDialog => true;

        public override IReportSettings Settings
        {
            get { return settings; }
            set { settings = (CustomReportSettings) value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // Here CanSelectPeriodInServerReports is passed as the last argument instead of
            // controlling HasSettingsDialog. The dialog's result is returned to the caller as is.
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings,
                Report.Services.Config.CanSelectPeriodInServerReports);
        }

        public override void OnShowReport()
        {
            // The base handling runs before the event fires, so if it throws,
            // FireServerExpenseReportBuilt is never raised.
            base.OnShowReport();
            Report.Services.FrontEvents.FireServerExpenseReportBuilt();
        }

        public override void OnPrintReport()
        {
            // The base print runs first, and the printed event is raised only after it returns
            // normally.
            base.OnPrintReport();
            Report.Services.FrontEvents.FireServerExpenseReportPrinted();
        }

        protected override string Template => Templates.ServerExpenseReport;

        public ServerExpenseReport()
        {
            // The pages are projected into new ReportParametersPage objects, collected into a list
            // and exposed read-only to the settings.
            settings = new CustomReportSettings(
                DefaultReports.GetReportFor(ReportSource.DISH_EXPENSE_SERVER_REPORT).GetPagesNullSafe()
                    .Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
        }
    }
}
