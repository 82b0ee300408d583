/*
 * Describes the session delivery revenue report: it is visible only with a delivery license and
 * prints from the session deliveries template. It keeps custom settings built from the default
 * delivery report definition. Setting the cash register reloads those settings for that register's
 * cafe session. The settings dialog edits the same settings object.
 */
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ReportSettings;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using Brarovo.Data;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    /// <summary>
    /// Отчет "Доставочная выручка за сессию"
    /// </summary>
    internal sealed class CafeSessionDeliveriesReport : ReportWithTemplate
    {
        /// <summary>
        /// Starts with the default delivery report pages; can be replaced through Settings or
        /// refreshed when CashRegister is set.
        /// </summary>
        private CustomReportSettings settings;

        private ICashRegister cashRegister;

        public CafeSessionDeliveriesReport()
        {
            // Each page of the default DELIVERY_REPORT definition is wrapped in a report
            // parameters page, and the read-only list becomes the initial settings; Id uses the
            // same DELIVERY_REPORT source.
            settings =
                new CustomReportSettings(DefaultReports.GetReportFor(ReportSource.DELIVERY_REPORT)
                    .GetPagesNullSafe()
                    .Select(page => new CashServer.Services.Data.Reports.ReportParametersPage(page))
                    .ToList()
                    .AsReadOnly());
        }


        public override string Id
        {
            get { return ReportSource.DELIVERY_REPORT._Value; }
        }

        public override string Name
        {
            get { return ReportLocalResources.DeliveriesReportTitle; }
        }

        public override string Category
        {
            get { return ReportCategories.CashRegister; }
        }

        public override ReportRequirements Requirements
        {
            get { return ReportRequirements.None; }
        }

        /// <summary>
        /// Лицензию с доставкой проверять нужно только на сервере, т.к. на кассе при переходе к отчетам, последние проверяются и обновляются
        /// Check for delivery license must be only performed on the server side, since reports are checked and updated at Front when navigating to reports
        /// </summary>
        public override bool IsReportVisible
        {
            // Both the delivery license and the base visibility rule must allow the report.
            get { return Services.License.IsDeliveryEnabled && base.IsReportVisible; }
        }

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // The field is assigned first because the settings refresh looks up the cafe
                // session of the new register through ServiceFactory.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        public override bool HasSettingsDialog
        {
            get { return true; }
        }

        public override IReportSettings Settings
        {
            get { return settings; }
            // The cast throws InvalidCastException for any other IReportSettings implementation;
            // null is stored as is.
            set { settings = (CustomReportSettings)value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // The dialog works on the current settings object, and its bool result is returned
            // unchanged.
            return IxteMex.Controllers.Core.Controller.ViewManager.ShowCustomReportSettings(
                settings, Name, canCancelSettings, true);
        }

        protected override string Template
        {
            get { return Templates.SessionDeliveriesReport; }
        }
    }
}
