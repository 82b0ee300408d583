/*
 * A cash-register report with no settings of its own. It only supplies its identity, captions,
 * category, requirement and print template, and the ReportWithTemplate base uses the Template
 * value to build and print it.
 */
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    internal sealed class SalesByPaymentTypeSessionReport : ReportWithTemplate
    {
        public override string Id => ReportSource.SALES_BY_PAYMENT_TYPE_SESSION_REPORT._Value;

        public override string Name => ReportLocalResources.SalesByPaymentTypeReportName;

        public override string ChapterName => ReportLocalResources.SalesByPaymentTypeChapterName;

        public override string Category => ReportCategories.CashRegister;

        /// <summary>
        /// It needs CashRegisters, while the period-based server reports in this folder declare
        /// None.
        /// </summary>
        public override ReportRequirements Requirements => ReportRequirements.CashRegisters;

        protected override string Template => Templates.SalesByPaymentTypeSessionReport;
    }
}
