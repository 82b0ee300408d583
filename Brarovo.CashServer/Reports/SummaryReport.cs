/*
 * Builds one combined printout from the reports listed in the shared SummaryReportSettings
 * instance. Calculate and ShowSettingsDialog both refresh that list and split it into
 * currentReports and failedReports; reports whose Requirements is zero are failed while the RMS
 * connection is down. Calculate then runs each remaining report and moves any that throw into
 * failedReports. GetMarkup and GetMarkups render the reports that did not fail, each under its
 * name, followed by error blocks for the failed ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Data;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags.Xml;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Fill = Brarovo.Framework.Common.Print.Tags.Xml.Fill;
using Hr = Brarovo.Framework.Common.Print.Tags.Xml.Hr;
using Tr = Brarovo.Framework.Common.Print.Tags.Xml.Tr;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    [SuppressMessage("ReSharper", "ClassWithVirtualMembersNeverInherited.Global")]
    internal sealed class SummaryReport : RegularReport, IReportMultiple
    {
        public override string Id { get { return ReportSource.SUMMARY_REPORT._Value; } }

        public override string Name { get { return ReportLocalResources.SummaryReportName; } }

        public override string Category { get { return ReportCategories.Special; } }

        public override ReportRequirements Requirements { get { return ReportRequirements.CurrentSession; } }

        #region Included reports management

        private IEnumerable<IReport> IncludedReports { get { return SummaryReportSettings.Instance.IncludedReports; } }

        private void UpdateIncludedReportsList()
        {
            SummaryReportSettings.Instance.Update();
        }

        /// <summary>
        /// Отчеты, успешно посчитанные
        /// </summary>
        private readonly List<IReport> currentReports = new List<IReport>();

        /// <summary>
        /// Отчеты, не посчитанные по разным причинам
        /// </summary>
        private readonly List<FailedReportInfo> failedReports = new List<FailedReportInfo>();

        /// <summary>
        /// Getter for <see cref="currentReports"/> accessor
        /// </summary>
        /// <remarks>This property to have consistant reading api for <see cref="currentReports"/> and <see cref="failedReports"/>lists</remarks>
        private IEnumerable<IReport> NotFailedReports
        {
            // Failures recorded during calculation or markup are added to failedReports without
            // being removed from currentReports, so this reference comparison is what hides them.
            // The query is lazy and reflects failedReports at the moment it is enumerated.
            get { return currentReports.Where(report => failedReports.All(failed => failed.Report != report)); }
        }

        #endregion

        /// <inheritdoc />
        public override bool IsIgnoredInSummary { get { return true; } }

        /// <inheritdoc />
        public override void Calculate()
        {
            base.Calculate();
            // Update clears both lists and re-splits before calculating, so failures from an
            // earlier run do not carry over.
            Update();
            CalculateActiveReports();
        }

        /// <inheritdoc />
        public override bool HasSettingsDialog
        {
            // Checks the full included list, so a report that SeparateReports would fail while
            // offline still makes this true.
            get { return IncludedReports.Any(report => report.HasSettingsDialog); }
        }

        /// <inheritdoc />
        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            Update();
            // All stops at the first dialog that returns false, leaving the remaining reports'
            // dialogs unshown, and yields true when no report has a dialog.
            return NotFailedReports.Where(r => r.HasSettingsDialog).All(r => r.ShowSettingsDialog());
        }

        private void Update()
        {
            UpdateIncludedReportsList();
            SeparateReports();
        }

        private void SeparateReports()
        {
            bool isOnline = Services.RmsConnection.ConnectionStatus == ConnectionStatus.Connected;
            currentReports.Clear();
            failedReports.Clear();
            foreach (IReport report in IncludedReports)
            {
                // A report whose Requirements is zero is kept only while connected, and any other
                // value is kept regardless. For example, while offline a report with Requirements
                // zero goes to failedReports with the UnaccessibleReport message.
                if (report.Requirements != 0 || isOnline)
                {
                    currentReports.Add(report);
                }
                else
                {
                    failedReports.Add(new FailedReportInfo(report, ReportLocalResources.UnaccessibleReport));
                }
            }
        }

        private void AddReportToFailed(IReport report, string message, Exception e)
        {
            Log.Warn(message, e);
            // The stored text combines the given message and the exception's message through
            // ErrorMessageFormat, while the log entry keeps the whole exception.
            failedReports.Add(new FailedReportInfo(report, string.Format(ReportLocalResources.ErrorMessageFormat, message, e.Message)));
        }

        private void CalculateActiveReports()
        {
            var context = new RazorReportTemplateModel(this);
            foreach (IReport report in NotFailedReports.ToList())
            {
                try
                {
                    // The register is assigned before LoadSettings; for SessionWriteoffReport in
                    // this document, assigning it refreshes the settings from that register's cafe
                    // session.
                    report.CashRegister = this.CashRegister;
                    report.LoadSettings();
                    var templatedReport = report.AsIReportWithTemplate();
                    if (templatedReport != null)
                    {
                        // Templated reports get a model carrying this report's context with the
                        // included report's settings, while other reports use their own
                        // parameterless Calculate.
                        var model = context.WithSettingsOf(report, true);
                        templatedReport.Calculate(model);
                        //Нужно, чтобы не вылетало OutOfMemoryException, т.к. генерация всех таких отчетов суммарно займут много памяти
                        GC.Collect();
                    }
                    else
                    {
                        report.Calculate();
                    }
                }
                catch (Exception e)
                {
                    // Any exception, including one from the register assignment or LoadSettings,
                    // marks the report failed, and the loop continues with the next one.
                    AddReportToFailed(report, ReportLocalResources.ErrorCalculate, e);
                }
            }

        }

        public IEnumerable<Doc> GetMarkups()
        {
            return GetBodyMarkups().Select(report => new Doc(report));
        }

        private IEnumerable<object> GetBodyMarkups()
        {
            return NotFailedReports.Select(GetActiveReportBodyMarkup).Concat(failedReports.Select(report => GetErrorReportMarkup(report.Report, report.ErrorMessage)));
        }

        public override XElement GetMarkup()
        {
            // Count() - 1 != -1 is the same test as Count() != 0: with no included reports, 0 - 1
            // gives -1 and only the empty message prints. It counts the included list, so a
            // summary whose reports all failed still prints error blocks.
            if (IncludedReports.Count() - 1 != -1)
            {
                // Layout: header, a blank Np, then the body entries passed to SelectWithSeparator
                // with GetSeparatorMarkup. One trailing Np is appended by Union, followed by the
                // footer.
                return new Doc(
                    GetHeaderMarkup(),
                    new Np(),
                    GetBodyMarkups().SelectWithSeparator(m => m, (m, p) => GetSeparatorMarkup()).Union(GetLastSeparatorMarkup()),
                    GetFooterMarkup());
            }
            return new Doc(new Center(ReportLocalResources.SummaryReportEmpty));
        }

        private object GetActiveReportBodyMarkup(IReport report)
        {
            try
            {
                return new object[]
                {
                    new Center(report.Name),
                    report.GetBodyMarkup()
                };
            }
            catch (Exception e)
            {
                // A failure while building markup is logged and recorded like a calculation
                // failure, and an error block is returned in place of the body.
                AddReportToFailed(report, ReportLocalResources.ErrorGetMarkup, e);
                return GetErrorReportMarkup(report, ReportLocalResources.ErrorGetMarkup);
            }
        }

        private static object GetErrorReportMarkup(IReport report, string message)
        {
            return new XElement[] {new Center(report.Name), new Np(), new Center(message)};
        }

        private static object GetSeparatorMarkup()
        {
            // A cut line: the PreviewCut caption centered in a dash fill, with a blank Np on each
            // side.
            return new XElement[] { new Np(), new Fill("-", new Center(ReportLocalResources.PreviewCut)), new Np() };
        }

        private static XElement[] GetLastSeparatorMarkup()
        {
            return new XElement[] { new Np() };
        }

        private sealed class FailedReportInfo
        {
            public IReport Report { get; }
            public string ErrorMessage { get; }

            public FailedReportInfo(IReport report, string errorMessage)
            {
                Report = report;
                ErrorMessage = errorMessage;
            }
        }
    }
}
