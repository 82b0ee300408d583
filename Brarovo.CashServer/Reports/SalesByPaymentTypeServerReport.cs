/*
 * Revenue by payment type, rendered from a shared template, with custom settings whose parameter
 * pages come from the default report definition for its report source. Assigning the cash register
 * also updates the settings for that register's cafe session. A settings dialog is offered only
 * when the configuration allows choosing a period in server reports.
 */
using System.Collections.Generic;
using System.Linq;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Controller = IxteMex.Controllers.Core.Controller;
using ReportParametersPage = Brarovo.CashServer.Services.Data.Reports.ReportParametersPage;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
	/// <summary>
	/// Продажи по типам оплат на сервере.
	/// </summary>
	internal sealed class SalesByPaymentTypeServerReport : ReportWithTemplate
	{
		#region fields
		/// <summary>
		/// Настройки.
		/// </summary>
		private CustomReportSettings settings;

		/// <summary>
		/// Касса.
		/// </summary>
		private ICashRegister cashRegister;
		#endregion

		#region ctor
		/// <summary>
		/// Создает отчет о продажах по типам оплат на сервере.
		/// </summary>
		public SalesByPaymentTypeServerReport()
		{
			// Each page of the default definition is wrapped as a ReportParametersPage, and the
			// list is made read-only before it is given to the settings.
			settings = new CustomReportSettings(
				DefaultReports.GetReportFor(ReportSource.SALES_BY_PAYMENT_TYPE_SERVER_REPORT).GetPagesNullSafe()
					.Select(page => new ReportParametersPage(page)).ToList().AsReadOnly());
		}
		#endregion

		#region properties
		/// <inheritdoc />
		public override string Id => ReportSource.SALES_BY_PAYMENT_TYPE_SERVER_REPORT._Value;

		/// <inheritdoc />
		public override string Name => ReportLocalResources.SalesByPaymentTypeServerReportName;

		/// <inheritdoc />
		public override string Category => ReportCategories.Revenue;

		/// <inheritdoc />
		public override ReportRequirements Requirements => ReportRequirements.None;

		/// <inheritdoc />
		public override ICashRegister CashRegister
		{
			get => cashRegister;
			set
			{
				// The register is stored first, so the session lookup below uses the new value.
				cashRegister = value;
				// Every assignment updates the settings' property values for the new register's
				// session; a null register goes to the session lookup unchanged.
				settings.UpdatePropertyValuesOnCafeSessionChanged(Services.CafeSessions[cashRegister]);
			}
		}

		/// <inheritdoc />
		public override bool HasSettingsDialog => Services.Config.CanSelectPeriodInServerReports;

		/// <inheritdoc />
		public override IReportSettings Settings
		{
			get { return settings; }
			// The cast throws InvalidCastException for any other settings type; null passes
			// through and is stored.
			set { settings = (CustomReportSettings)value; }
		}
		#endregion

		#region methods
		/// <inheritdoc />
		public override bool ShowSettingsDialog(bool canCancelSettings = true)
		{
			// Hands the current settings and the report name to the view manager and returns its
			// result, without going through the base class's dispatcher helper.
			return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
		}
		#endregion

		/// <inheritdoc />
		protected override string Template => IxteMex.PrintTemplates.Reports.Templates.SalesByPaymentTypeServerReport;
	}
}
