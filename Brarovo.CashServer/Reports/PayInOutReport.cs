/*
 * Declares a template-based cash register report identified by PAY_IN_OUT_REPORT that requires a
 * cafe session and has its own chapter name. It does not override visibility, so the base class
 * setting applies.
 */
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
	internal sealed class PayInOutReport : ReportWithTemplate
	{
		public override string Id => ReportSource.PAY_IN_OUT_REPORT._Value;
		public override string Name => ReportLocalResources.PayInOutReportName;
		public override string ChapterName => ReportLocalResources.PayInOutChapterName;
		public override string Category => ReportCategories.CashRegister;
		public override ReportRequirements Requirements => ReportRequirements.RequiresCafeSession;
		protected override string Template => Templates.PayInOutReport;
	}
}
