/*
 * Drives the reports screen by reacting to the view's back, print, refresh, parameter and
 * item-click events, calculating the selected report and putting its markup or a placeholder page
 * into the model. Loading goes through TryLoadReport, which checks server and cafe-session
 * requirements for non-external reports, then through LoadReport, which saves settings, runs the
 * calculation under a progress bar and records the calculation state. Printing is allowed only
 * while that state is Done. One-time reports ask the user to confirm before leaving, refreshing or
 * changing parameters.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.PrintTemplates;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;

namespace IxteMex.Controllers
{
    internal sealed class ReportsController : Controller
    {
        private readonly IReportsModel model;

        public ReportsController(IReportsModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            this.model = model;

            SubscribeOnFrontEntityChange<ICafeSession>(model.UpdateCafeSessionInfo);

            // A report already selected when the controller is created is loaded at once, before
            // the event handlers are attached.
            if (model.SelectedReportItem != null)
                TryLoadReport(model.SelectedReportItem.Report);

            Events.ReportsBack += EventsOnReportsBack;
            Events.ReportsPrint += EventsOnReportsPrint;
            Events.ReportsRefresh += EventsOnReportsRefresh;
            Events.ReportsInitParameters += EventsOnReportsInitParameters;
            Events.ReportsItemClick += EventsOnReportsItemClick;
        }

        private void EventsOnReportsBack(object sender, RoutedEventArgs routedEventArgs)
        {
            var reportModel = model.SelectedReportItem;
            // With no selected report, navigation goes back without asking; a one-time report goes
            // back only if the user confirms.
            if (reportModel != null && !CheckOneTimeReport(reportModel.Report))
                return;

            ViewManager.NavigateBack();
        }

        private void EventsOnReportsPrint(object sender, RoutedEventArgs routedEventArgs)
        {
            // A NotStarted or Failed calculation ignores the print request.
            if (model.SelectedReportItem == null || model.CalculationState != CalculationState.Done)
                return;

            var report = model.SelectedReportItem.Report;
            // This continuation runs once per printed markup and calls OnPrintReport if any agent
            // result succeeded, so a report with several markups may get OnPrintReport more than
            // once.
            Action<System.Threading.Tasks.Task<AgentPostResult[]>> printContinuation =
                t =>
                {
                    if (t.Result.Any(r => r.Success))
                        report.OnPrintReport();
                };
            var reportMultiple = report as IReportMultiple;
            if (reportMultiple != null)
            {
                reportMultiple.GetMarkups().ForEach(
                    markup => PrintManager.PrintMarkupAsReportWithContinuation(markup, printContinuation));
            }
            else
            {
                PrintManager.PrintMarkupAsReportWithContinuation(report.GetMarkup(), printContinuation);
            }

            if (!PrintManager.IsReportPrinterSet())
            {
                Services.Messages.AddWarningMessage(
                    ReportLocalResources.ReportPrinterNotSetWarningMessage,
                    "velvoBex",
                    CommonConstants.RemoveWarningMessagesInterval);
            }
        }

        private void EventsOnReportsRefresh(object sender, RoutedEventArgs routedEventArgs)
        {
            if (model.SelectedReportItem == null)
                return;

            var report = model.SelectedReportItem.Report;
            if (!CheckOneTimeReport(report))
                return;

            LoadReport(report);            
        }

        private void EventsOnReportsInitParameters(object sender, RoutedEventArgs routedEventArgs)
        {
            if (model.SelectedReportItem == null)
                return;

            var report = model.SelectedReportItem.Report;
            if (!CheckOneTimeReport(report))
                return;

            // Only a report with a settings dialog reacts, and it is recalculated only when the
            // dialog returns true.
            if (report.HasSettingsDialog && report.ShowSettingsDialog(true))
                LoadReport(report);
        }

        private void EventsOnReportsItemClick(object sender, ModelEventArgs<IReportsItemReportModel> eventArgs)
        {
            model.SelectedReportItem = eventArgs.Model;
            // The clicked item becomes the selection before loading, and its Report is used
            // directly with no null check.
            TryLoadReport(model.SelectedReportItem.Report);
        }

        private void TryLoadReport(IReport report)
        {
            // The state is reset first, so Print stays blocked while a placeholder page is shown.
            model.CalculationState = CalculationState.NotStarted;

            // External reports skip both requirement checks and always go straight to loading.
            if (!report.IsExternalReport)
            {
                // A report that needs the server is not calculated while the server is unreachable:
                // an "unaccessible" page is shown instead.
                if (
                    report.Requirements == ReportRequirements.RequiresServer &&
                    !ModelFactory.EnvironmentInfo.IsServerAvailable)
                {
                    model.SelectedReportBody = GetEmptyReport();
                    return;
                }
                if (
                    report.Requirements == ReportRequirements.CafeSessionIsOpen &&
                    !model.IsCafeSessionOpen)
                {
                    model.SelectedReportBody = GetCafeSessionClosedReport();
                    return;
                }
            }

            // Stored settings are restored before the first calculation, and LoadReport then saves
            // them again before calculating.
            report.LoadSettings();
            LoadReport(report);
        }

        private void LoadReport(IReport report)
        {
            report.SaveSettings();
            
            model.CalculationState = CalculationState.NotStarted;
            try
            {
                ViewManager.ExecuteWithProgressBar(report.Calculate, ReportLocalResources.CreatingProgressText, null);
            }
            catch (Exception ex)
            {
                // On failure the error is logged, the state becomes Failed to block printing, an
                // error page is shown and OnShowReport is skipped.
                Log.Error("Error while report loading.", ex);
                model.CalculationState = CalculationState.Failed;
                model.SelectedReportBody = GetCalcErrorReport();
                return;
            }

            // The state is set to Done before the markup is shown, which makes the report
            // printable.
            model.CalculationState = CalculationState.Done;

            model.SelectedReportBody = report.GetMarkup();
            report.OnShowReport();
        }

        private static bool CheckOneTimeReport(IReport report)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            // Reports that are not one-time pass without a prompt; for a one-time report the
            // result is the user's OK (true) or Cancel (false).
            return
                !report.IsOneTime ||
                ViewManager.MessageBox.ShowOkCancel(ReportLocalResources.OneTimeReportWarning, CommonUILocalResources.Warning);
        }

        /// <summary>
        /// Each placeholder builder returns a new document holding one centered localized line.
        /// </summary>
        private static Doc GetCafeSessionClosedReport()
        {
            return new Doc(new Center(ReportLocalResources.CafeSessionIsClosed));
        }

        private static Doc GetEmptyReport()
        {
            return new Doc(new Center(ReportLocalResources.UnaccessibleReport));
        }

        private static Doc GetCalcErrorReport()
        {
            return new Doc(new Center(ReportLocalResources.CreatingErrorReport));
        }
    }
}
