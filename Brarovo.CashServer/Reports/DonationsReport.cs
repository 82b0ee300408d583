/*
 * Defines the donations report as a template-only report with no settings dialog of its own,
 * supplying just its identifier, localized name, cash-register category, session-start timing
 * requirement and print template to the ReportWithTemplate base.
 */
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.PrintTemplates.Reports;
using IxteMex.Localization.Resources;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
	/// <summary>
	/// Отчет по пожертвованиям
	/// </summary>
	internal sealed class DonationsReport : ReportWithTemplate
	{
		public override string Id
		{
			get
			{
				return ReportSource.DONATIONS_REPORT._Value;
			}
		}

		public override string Name
		{
			get
			{
				return ReportLocalResources.DonationsReportName;
			}
		}

		public override string Category
		{
			get
			{
				return ReportCategories.CashRegister;
			}
		}

		public override ReportRequirements Requirements
		{
			get
			{
				return ReportRequirements.TimedFromSessionStart;
			}
		}

		protected override string Template
		{
			get
			{
				return Templates.DonationsReport;
			}
		}
	}
}
