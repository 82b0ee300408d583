/*
 * A per-waiter revenue report drawn from a print template. Its CustomReportSettings are built once
 * in the constructor from the default pages registered for SALES_BY_WAITER_SERVER_REPORT. The
 * CashRegister setter pushes the selected register's cafe session into those settings, and
 * ShowSettingsDialog passes the same instance to the view manager, so the settings the report is
 * built with are whatever the dialog left behind.
 */
using System.Collections.Generic;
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
    internal sealed class SalesByWaiterServerReport : ReportWithTemplate
    {
        private CustomReportSettings settings;

        private ICashRegister cashRegister;

        public override string Id => ReportSource.SALES_BY_WAITER_SERVER_REPORT._Value;

        public override string Name => ReportLocalResources.SalesByWaitersReportName;

        public override string Category => ReportCategories.Revenue;

        public override ReportRequirements Requirements => ReportRequirements.None;

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // This depends on cashRegister having just been set, since it is the key into
                // CafeSessions. A register with no entry there fails according to that indexer's
                // rules.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        /// <summary>
        /// This is evaluated on each read, so a change to CanSelectPeriodInServerReports takes
        /// effect without recreating the report.
        /// </summary>
        public override bool HasSettingsDialog => Report.Services.Config.CanSelectPeriodInServerReports;

        public override IReportSettings Settings
        {
            get { return settings; }
            // Only a CustomReportSettings (or null) can be assigned; any other implementation
            // makes the cast throw.
            set { settings = (CustomReportSettings) value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
        }

        protected override string Template => Templates.SalesByWaiterServerReport;

        public SalesByWaiterServerReport()
        {
            // Each default page is wrapped in a new ReportParametersPage. ToList materializes the
            // sequence once, and AsReadOnly hands the settings a read-only view of that list.
            settings = new CustomReportSettings(
                DefaultReports.GetReportFor(ReportSource.SALES_BY_WAITER_SERVER_REPORT).GetPagesNullSafe()
                    .Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
        }
    }
}
