/*
 * Describes a cash-register report, tied to the current cafe session and printed from a fixed
 * template, which hands its id, localized name and chapter, category and template to the
 * ReportWithTemplate base and reports itself as not visible.
 */
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using Brarovo.Data;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    internal sealed class CafeSessionClosingSummaryReport : ReportWithTemplate
    {
        public override string Id
        {
            get { return ReportSource.CAFE_SESSION_CLOSING_SUMMARY_REPORT._Value; }
        }

        public override string Name
        {
            get { return ReportLocalResources.CafeSessionClosingSummaryReportName; }
        }

        public override string ChapterName
        {
            get { return ReportLocalResources.CafeSessionClosingSummaryChapterName; }
        }

        public override string Category
        {
            get { return ReportCategories.CashRegister; }
        }

        public override ReportRequirements Requirements
        {
            get { return ReportRequirements.CurrentCafeSession; }
        }

        public override bool IsReportVisible
        {
            // Always false, unlike the delivery report, so the base class's visibility rule is
            // never consulted for this report.
            get { return false; }
        }

        protected override string Template
        {
            get { return Templates.CafeSessionClosingSummaryReport; }
        }
    }
}
