/*
 * A discounts report with no settings or dialog. It supplies its identity, captions, Special
 * category, requirement and template, and the base class renders the template.
 */
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    internal sealed class SessionDiscountReport : ReportWithTemplate
    {
        public override string Id => ReportSource.SESSION_DISCOUNT_REPORT._Value;

        public override string Name => ReportLocalResources.DiscountsReportName;

        public override string ChapterName => ReportLocalResources.DiscountsReportChapterName;

        public override string Category => ReportCategories.Special;

        /// <summary>
        /// This requires Session, where the other settings-free reports in this folder require
        /// CashRegisters.
        /// </summary>
        public override ReportRequirements Requirements => ReportRequirements.Session;

        protected override string Template => Templates.SessionDiscountReport;
    }
}
