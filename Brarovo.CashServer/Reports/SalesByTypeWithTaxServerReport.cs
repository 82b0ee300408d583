/*
 * A revenue report rendered from a print template, with its parameters held in a
 * CustomReportSettings object. That object is seeded in the constructor from the default pages of
 * the SALES_BY_TYPE_WITH_TAX_SERVER_REPORT source. Setting CashRegister refreshes the same
 * settings from that register's cafe session, so the constructor must run before the setter.
 * Whether a settings dialog is offered depends on a configuration flag that is read on every
 * access, and the dialog works on this same settings instance.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Api;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
	internal sealed class SalesByTypeWithTaxServerReport : ReportWithTemplate
	{
		private CustomReportSettings settings;

		private ICashRegister cashRegister;

		public override string Id => ReportSource.SALES_BY_TYPE_WITH_TAX_SERVER_REPORT._Value;

		public override string Name => ReportLocalResources.SalesByTypeWithTaxReportName;

		public override string Category => ReportCategories.Revenue;

		public override ReportRequirements Requirements => ReportRequirements.None;

		public override ICashRegister CashRegister
		{
			get { return cashRegister; }
			set
			{
				cashRegister = value;
				// The field is assigned first because the CafeSessions lookup is indexed by it.
				// The settings object must already exist, which the constructor ensures.
				settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
			}
		}

		public override bool HasSettingsDialog => Report.Services.Config.CanSelectPeriodInServerReports;

		public override IReportSettings Settings
		{
			get { return settings; }
			// This is a cast, so assigning an IReportSettings of any other type throws
			// InvalidCastException, while null is stored as is.
			set { settings = (CustomReportSettings) value; }
		}

		public override bool ShowSettingsDialog(bool canCancelSettings = true)
		{
			// The fourth argument is a fixed true here, because offering the dialog at all is
			// already gated by HasSettingsDialog. The view manager's result is returned unchanged.
			return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
		}

		protected override string Template => Templates.SalesByTypeWithTaxServerReport;

		public SalesByTypeWithTaxServerReport()
		{
			settings = new CustomReportSettings(
				DefaultReports.GetReportFor(ReportSource.SALES_BY_TYPE_WITH_TAX_SERVER_REPORT).GetPagesNullSafe()
					.Select(page => new Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
		}
	}
}
