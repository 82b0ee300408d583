/*
 * Declares a template-based report identified by ORDER_GAP_REPORT, filed under the special
 * category, that requires a cafe session. Its layout comes from the OrderGapReport template.
 */
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using Doc = Brarovo.Framework.Common.Print.Tags.Xml.Doc;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
	internal sealed class OrderGapReport : ReportWithTemplate
	{
		public override string Id => ReportSource.ORDER_GAP_REPORT._Value;
		public override string Name => ReportLocalResources.OrderGapReportName;
		public override string Category => ReportCategories.Special;
		public override ReportRequirements Requirements => ReportRequirements.RequiresCafeSession;
		/// <summary>
		/// The report is listed only when the configured server routine is MainServer.
		/// </summary>
		public override bool IsReportVisible => Report.Services.Config.Routine == CashServerRoutine.MainServer;
		protected override string Template => Templates.OrderGapReport;
	}
}
