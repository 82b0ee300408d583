/*
 * Supplies the identity, localized names, category and session requirement for the shift-summary
 * chapter, which the full shift report adds last among its chapters and renders against a model
 * that shares that report's register.
 */
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    /// <summary>
    /// Chapter of the full shift report. The output comes entirely from the named print template.
    /// </summary>
    internal sealed class CafeSessionSummaryReport : ReportWithTemplate
    {
        public override string Id => ReportSource.CAFE_SESSION_SUMMARY_REPORT._Value;

        public override string Name => ReportLocalResources.CafeSessionSummaryReportName;

        public override string ChapterName => ReportLocalResources.CafeSessionSummaryChapterName;

        public override string Category => ReportCategories.CashRegister;

        public override ReportRequirements Requirements => ReportRequirements.CurrentCafeSessionRequired;

        /// <summary>
        /// The full report renders this template with its own model, merged with this chapter's
        /// loaded settings and limited to body markup.
        /// </summary>
        protected override string Template => IxteMex.PrintTemplates.Reports.Templates.CafeSessionSummaryReport;
    }
}
