/*
 * An hourly revenue report for a server period, rendered from its print template. A
 * CustomReportSettings instance is seeded from the SERVER_HOURLY_REPORT default pages in the
 * constructor and replaced only through the Settings setter. Assigning CashRegister refreshes it
 * from that register's cafe session. The settings dialog is always available and receives the
 * configured period flag as its last argument.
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
    internal sealed class ServerHourlyReport : ReportWithTemplate
    {
        private CustomReportSettings settings;

        private ICashRegister cashRegister;

        public override string Id => ReportSource.SERVER_HOURLY_REPORT._Value;

        public override string Name => ReportLocalResources.ServerHourlyReportName;

        public override string Category => ReportCategories.Revenue;

        public override ReportRequirements Requirements => ReportRequirements.None;

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // cashRegister is stored first because the CafeSessions indexer reads it on the
                // next line. Calling this before construction finishes is impossible, so settings
                // is never uninitialised here.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        public override bool HasSettingsDialog => true;

        public override IReportSettings Settings
        {
            get { return settings; }
            // The cast fails with InvalidCastException for any settings type other than
            // CustomReportSettings.
            set { settings = (CustomReportSettings) value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // Period selection in the dialog follows CanSelectPeriodInServerReports, read at the
            // moment the dialog opens.
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings,
                Report.Services.Config.CanSelectPeriodInServerReports);
        }

        protected override string Template => Templates.ServerHourlyReport;

        public ServerHourlyReport()
        {
            // Pages are wrapped as ReportParametersPage objects, and ToList fixes the collection
            // at construction time before AsReadOnly wraps it.
            settings = new CustomReportSettings(
                DefaultReports.GetReportFor(ReportSource.SERVER_HOURLY_REPORT).GetPagesNullSafe()
                    .Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
        }
    }
}
