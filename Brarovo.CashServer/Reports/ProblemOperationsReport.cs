/*
 * Declares a template-based report of problem operations that needs a cash register and has a
 * custom settings dialog. It starts with settings pages copied from the default report definition.
 * Setting CashRegister refreshes those settings from the cafe session of the new register.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.ServersHelp;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
	internal sealed class ProblemOperationsReport : ReportWithTemplate
	{
		/// <summary>
		/// Always a CustomReportSettings, because both the constructor and the Settings setter
		/// store that type.
		/// </summary>
		private CustomReportSettings settings;
		private ICashRegister cashRegister;

		public ProblemOperationsReport()
		{
			//default pages to prevent disable controls before init. User can overrides(for example, via Back Office Control Panel)
			settings = new CustomReportSettings
				(DefaultReports.GetReportFor(ReportSource.PROBLEM_OPERATIONS_REPORT).GetPagesNullSafe().Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
		}

		public override string Id => ReportSource.PROBLEM_OPERATIONS_REPORT._Value;
		public override string Name => ReportLocalResources.ProblemOperationsReportName;
		public override string ChapterName => ReportLocalResources.ProblemOperationsChapterName;
		public override string Category => ReportCategories.Special;
		public override ReportRequirements Requirements => ReportRequirements.RequiresCashRegister;
		public override ICashRegister CashRegister
		{
			get => cashRegister;
			// The field is assigned first, so the cafe session lookup uses the new register before
			// the settings values are updated from it.
			set
			{
				cashRegister = value;
				settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
			}
		}

		public override bool HasSettingsDialog => true;
		public override IReportSettings Settings
		{
			get => settings;
			// A value that is not a CustomReportSettings throws InvalidCastException.
			set => settings = (CustomReportSettings)value;
		}
		/// <summary>
		/// Opens the custom settings view on the current settings object, titled with the report
		/// name.
		/// </summary>
		public override bool ShowSettingsDialog(bool canCancelSettings = true) =>
			Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings);

		protected override string Template => Templates.ProblemOperationsReport;
	}
}
