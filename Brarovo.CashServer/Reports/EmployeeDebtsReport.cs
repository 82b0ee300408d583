/*
 * Describes the employee debts report, which is rendered from a fixed print template and
 * configured through generic custom-report settings. The settings are built once in the
 * constructor from the parameter pages of the default debts report definition. Each time a cash
 * register is assigned, the settings are updated from that register's cafe session, so the
 * register has to be set before the settings reflect the current session. The report needs the
 * current user before it can run.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ReportSettings;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Controllers.Core;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    internal sealed class EmployeeDebtsReport : ReportWithTemplate
    {
        /// <summary>
        /// Kept for the whole life of the report and updated in place when the cash register
        /// changes.
        /// </summary>
        private CustomReportSettings settings;
        ICashRegister cashRegister;

        public EmployeeDebtsReport()
        {
            // Each page of the default definition is wrapped as a report parameter page and stored
            // in a read-only list, so the page set cannot be changed afterwards.
            settings = new CustomReportSettings(
                DefaultReports.GetReportFor(ReportSource.EMPLOYEE_DEBTS_REPORT).GetPagesNullSafe()
                                                                               .Select(page => new Brarovo.CashServer.Services.Data.Reports.ReportParametersPage(page))
                                                                               .ToList()
                                                                               .AsReadOnly());
        }

        public override string Id
        {
            get { return ReportSource.EMPLOYEE_DEBTS_REPORT._Value; }
        }

        public override string Name
        {
            get { return IxteMex.Localization.Resources.ReportLocalResources.EmployeeDebtsReportName; }
        }

        public override string Category
        {
            get { return ReportCategories.Special; }
        }

        public override ReportRequirements Requirements
        {
            // The report can only run when a current user is available.
            get { return ReportRequirements.CurrentUser; }
        }

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // The settings exist from construction, so the session lookup for the new register
                // can be applied to them at once.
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
            // The cast means settings of any other type throw InvalidCastException here.
            set { settings = (CustomReportSettings) value; }
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // The dialog's result is returned as is, and the settings object itself is handed to
            // the dialog rather than being replaced afterwards.
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
        }

        protected override string Template
        {
            // The report body comes from this template and not from generated markup.
            get { return Templates.EmployeeDebtsReport; }
        }
    }
}
