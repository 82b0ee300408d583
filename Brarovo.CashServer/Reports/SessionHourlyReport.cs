/*
 * Defines an hourly report for one cash register's session. It holds a CustomReportSettings built
 * in the constructor from the default pages for SESSION_HOURLY_REPORT. Assigning CashRegister
 * stores the register and then refreshes those settings from its cafe session. ShowSettingsDialog
 * opens the custom settings dialog on that same object, so the dialog edits values already synced
 * to the register. The constructor always creates the settings, which the CashRegister setter
 * relies on.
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
    /// <summary>
    /// Hourly report per session that requires cash registers; the period is always editable.
    /// </summary>
    internal sealed class SessionHourlyReport : ReportWithTemplate
    {
        /// <summary>
        /// This field is never null after construction. It is replaced only through the Settings
        /// setter, whose cast keeps it a CustomReportSettings.
        /// </summary>
        private CustomReportSettings settings;

        private ICashRegister cashRegister;

        public override string Id => ReportSource.SESSION_HOURLY_REPORT._Value;

        public override string Name => ReportLocalResources.SessionHourlyReportName;

        public override string Category => ReportCategories.CashRegister;

        public override ReportRequirements Requirements => ReportRequirements.CashRegisters;

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // Values follow the cafe session of whatever register was assigned last.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        /// <summary>
        /// This is always true, so the dialog is offered even when the server config disallows
        /// choosing a period.
        /// </summary>
        public override bool HasSettingsDialog => true;

        public override IReportSettings Settings
        {
            get { return settings; }
            // A replacement settings object receives register session values only when
            // CashRegister is set again afterwards.
            set { settings = (CustomReportSettings) value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // True leaves the period editable whatever the server config says.
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
        }

        protected override string Template => Templates.SessionHourlyReport;

        public SessionHourlyReport()
        {
            // Copies the default hourly session pages into new parameter pages.
            settings = new CustomReportSettings(
                DefaultReports.GetReportFor(ReportSource.SESSION_HOURLY_REPORT).GetPagesNullSafe()
                    .Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
        }
    }
}
