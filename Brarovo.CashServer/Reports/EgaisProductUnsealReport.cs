/*
 * Defines the report on opened EGAIS products, filed under the special category and report-timed.
 * Its custom settings are built in the constructor from the default report's parameter pages,
 * re-seeded from the cafe session of each newly assigned cash register, and edited through the
 * custom settings dialog. It adds no visibility condition, so the base class alone decides when it
 * is shown.
 */
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Controllers.Core;
using IxteMex.PrintTemplates.Reports;
using IxteMex.Localization.Resources;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
	/// <summary>
	/// Отчёт по вскрытым продуктам ЕГАИС
	/// </summary>
	internal sealed class EgaisProductUnsealReport : ReportWithTemplate
	{
		private CustomReportSettings settings;
		private ICashRegister cashRegister;

		public EgaisProductUnsealReport()
		{
			// Each default page for this report source becomes a ReportParametersPage, and the
			// read-only list fixes the pages the settings start with.
			settings = new CustomReportSettings(DefaultReports.GetReportFor(ReportSource.EGAIS_PRODUCT_UNSEAL_REPORT).GetPagesNullSafe().Select(page => new Brarovo.CashServer.Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
		}

		public override string Id
		{
			get
			{
				return ReportSource.EGAIS_PRODUCT_UNSEAL_REPORT._Value;
			}
		}

		public override string Name
		{
			get
			{
				return ReportLocalResources.EgaisProductUnsealReportName;
			}
		}

		public override string Category
		{
			get
			{
				return ReportCategories.Special;
			}
		}

		public override ReportRequirements Requirements
		{
			get
			{
				return ReportRequirements.ReportTimed;
			}
		}

		public override bool HasSettingsDialog
		{
			get
			{
				return true;
			}
		}

		public override ICashRegister CashRegister
		{
			get
			{
				return cashRegister;
			}
			set
			{
				cashRegister = value;
				// The field must hold the new register before CafeSessions is indexed with it,
				// otherwise the previous register's session would feed the settings.
				settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
			}
		}

		public override IReportSettings Settings
		{
			get
			{
				return settings;
			}
			set
			{
				// Assigned settings must be CustomReportSettings, or the cast throws
				// InvalidCastException.
				settings = (CustomReportSettings)value;
			}
		}

		public override bool ShowSettingsDialog(bool canCancelSettings = true)
		{
			return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
		}

		protected override string Template
		{
			get
			{
				return Templates.EgaisProductUnsealReport;
			}
		}
	}
}
