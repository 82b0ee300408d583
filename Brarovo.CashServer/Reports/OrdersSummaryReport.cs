/*
 * Declares a template-based revenue report identified by ORDERS_SUMMARY_REPORT that requires a
 * cash register. Its layout comes from the OrdersSummaryReport template.
 */
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
	internal sealed class OrdersSummaryReport : ReportWithTemplate
	{
		public override string Id => ReportSource.ORDERS_SUMMARY_REPORT._Value;
		public override string Name => ReportLocalResources.OrdersSummaryReportTitle;
		public override string Category => ReportCategories.Revenue;
		public override ReportRequirements Requirements => ReportRequirements.RequiresCashRegister;
		/// <summary>
		/// The report is visible only on a server whose configured routine is MainServer.
		/// </summary>
		public override bool IsReportVisible => Report.Services.Config.Routine == CashServerRoutine.MainServer;
		protected override string Template => Templates.OrdersSummaryReport;
	}
}
