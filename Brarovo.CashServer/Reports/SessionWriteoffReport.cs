/*
 * Describes the session write-off report as a templated report that needs the current session and
 * has editable custom settings. The settings start from the default report pages for this report
 * source. They take their values from the cafe session of whichever cash register is assigned, and
 * are edited in place through the view manager's custom report settings dialog.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.Common.Localization;
using Brarovo.Framework.Common.Print.Tags.Razor;
using Brarovo.Framework.Common.Print.Tags.Xml;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Rms.Processors;
using Brarovo.Data;
using IxteMex.Api;
using IxteMex.Api.UI;
using IxteMex.Controllers.Core;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using Brarovo.CashServer.Services.Data.Reports.Converter;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    /// <summary>
    /// Отчет о сессии списаний
    /// </summary>
    public sealed class SessionWriteoffReport : ReportWithTemplate
    {
        private CustomReportSettings settings;
        private ICashRegister cashRegister;

        public SessionWriteoffReport()
        {
            // Each default page for the session write-off source is wrapped as a
            // Services.Data.Reports.ReportParametersPage and the list is frozen read-only, so
            // settings exist before any cash register or saved values are applied.
            settings = new CustomReportSettings(DefaultReports.GetReportFor(ReportSource.SESSION_WRITEOFF_REPORT).GetPagesNullSafe().Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
        }

        public override string Id { get { return ReportSource.SESSION_WRITEOFF_REPORT._Value; } }

        public override string Category { get { return ReportCategories.Special; } }

        public override string Name { get { return ReportLocalResources.WriteoffReportCaption; } }

        public override ReportRequirements Requirements { get { return ReportRequirements.CurrentSession; } }

        public override ICashRegister CashRegister
        {
            get { return cashRegister; }
            set
            {
                cashRegister = value;
                // The field is set first because the cafe session is looked up by the new
                // register. The settings held at that moment then take their property values from
                // that session.
                settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
            }
        }

        /// <summary>
        /// Имеет ли отчет диалог настроек.
        /// </summary>
        public override bool HasSettingsDialog { get { return true; } }

        /// <summary>
        /// Настройки отчета.
        /// </summary>
        public override Services.Data.ReportSettings.Interfaces.IReportSettings Settings
        {
            get { return settings; }
            // A settings object of any other IReportSettings type fails this cast with
            // InvalidCastException.
            set {settings = (CustomReportSettings) value; }
        }

        /// <summary>
        /// Показать диалог настроек.
        /// </summary>
        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            // The held settings object itself is handed to the dialog, so edits land on the same
            // instance that Settings returns.
            return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
        }

        protected override string Template { get { return Templates.SessionWriteoffReport; } }
    }
}
