/*
 * A server-period sales report rendered from a template and filed under the DishExpense category.
 * Its parameters live in a CustomReportSettings object built from the SERVER_SALES_REPORT default
 * pages, and they are updated from the cafe session each time a cash register is assigned. The
 * dialog is always offered, and the configuration flag is read when the dialog opens and passed
 * through.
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
    internal sealed class ServerSalesReport : ReportWithTemplate
    {
        private CustomReportSettings settings;

        private ICashRegister cashRegister;

        public override string Id => ReportSource.SERVER_SALES_REPORT._Value;

        public override string Name => ReportLocalResources.ServerSalesReportName;

        /// <summary>
        /// The category is DishExpense rather than Revenue, so the report is listed with the
        /// expense reports.
        /// </summary>
        public override string Category => ReportCategories.DishExpense;

        public override ReportRequirements Requirements => ReportRequirements.None;

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // The new register is recorded before it is used as the key into
                // ServiceFactory.Instance.CafeSessions, and the settings are then updated for that
                // session.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        public override bool HasSettingsDialog => true;

        public override IReportSettings Settings
        {
            get { return settings; }
            // The downcast requires a CustomReportSettings instance; null is accepted as is.
            set { settings = (CustomReportSettings) value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // The boolean returned by the view manager is passed straight back, and the caller
            // acts on it.
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings,
                Report.Services.Config.CanSelectPeriodInServerReports);
        }

        protected override string Template => Templates.ServerSalesReport;

        public ServerSalesReport()
        {
            // Each default page becomes a ReportParametersPage, and the list is materialized once
            // and exposed read-only.
            settings = new CustomReportSettings(
                DefaultReports.GetReportFor(ReportSource.SERVER_SALES_REPORT).GetPagesNullSafe()
                    .Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
        }
    }
}
