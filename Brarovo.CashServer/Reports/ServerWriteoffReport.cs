/*
 * A write-off report for a server period, rendered from the ServerWriteoffReport template. Unlike
 * most reports in this folder the class is public. A CustomReportSettings object is built from the
 * SERVER_WRITEOFF_REPORT default pages and refreshed from the cafe session whenever CashRegister
 * is set. The dialog is always offered, and the period-selection flag comes from configuration
 * when the dialog opens.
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
    public sealed class ServerWriteoffReport : ReportWithTemplate
    {
        private CustomReportSettings settings;

        private ICashRegister cashRegister;

        public override string Id => ReportSource.SERVER_WRITEOFF_REPORT._Value;

        /// <summary>
        /// The displayed name comes from the ServerWriteoffReportCaption resource, and it is looked
        /// up on every read.
        /// </summary>
        public override string Name => ReportLocalResources.ServerWriteoffReportCaption;

        public override string Category => ReportCategories.DishExpense;

        public override ReportRequirements Requirements => ReportRequirements.None;

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // The assignment must come first, since cashRegister is the CafeSessions key. The
                // settings object is always created by the constructor before this can run.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        public override bool HasSettingsDialog => true;

        public override IReportSettings Settings
        {
            get { return settings; }
            // Only CustomReportSettings or null can be stored; any other IReportSettings throws on
            // the cast.
            set { settings = (CustomReportSettings) value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // The fourth argument is the CanSelectPeriodInServerReports flag, and the dialog's
            // result is returned unchanged.
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, Report.Services.Config.CanSelectPeriodInServerReports);
        }

        protected override string Template => Templates.ServerWriteoffReport;

        public ServerWriteoffReport()
        {
            // The defaults are projected into ReportParametersPage objects, turned into a list,
            // and handed over as a read-only collection.
            settings = new CustomReportSettings(DefaultReports.GetReportFor(ReportSource.SERVER_WRITEOFF_REPORT).GetPagesNullSafe().Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
        }
    }
}
