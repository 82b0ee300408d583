/*
 * Defines the delivery-dishes report for the cash server, giving the ReportWithTemplate base its
 * identifier, localized name, cash-register category, timing requirement and print template. Its
 * custom settings start from the default report's parameter pages. They are refreshed from the
 * cafe session each time a cash register is assigned and are edited through the custom settings
 * dialog. The report is visible only when the base visibility holds and the license enables
 * delivery.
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
	/// Отчет по блюдам в доставках
	/// </summary>
	internal sealed class DeliveryDishesReport : ReportWithTemplate
	{
		private CustomReportSettings settings;
		private ICashRegister cashRegister;

		public DeliveryDishesReport()
		{
			// Each default parameter page for this report source is wrapped in a
			// ReportParametersPage, and the read-only list sets the pages the settings begin with.
			settings = new CustomReportSettings(DefaultReports.GetReportFor(ReportSource.DELIVERY_DISHES_REPORT).GetPagesNullSafe().Select(page=>new Brarovo.CashServer.Services.Data.Reports.ReportParametersPage(page)).ToList().AsReadOnly());
		}

		public override string Id
		{
			get
			{
				return ReportSource.DELIVERY_DISHES_REPORT._Value;
			}
		}

		public override string Name
		{
			get
			{
				return ReportLocalResources.DeliveryDishesReportTitle;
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
				return ReportRequirements.ReportTimed;
			}
		}

		public override bool IsReportVisible
		{
			get
			{
				return base.IsReportVisible && Services.License.IsDeliveryEnabled;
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
				// The field is assigned first because CafeSessions is indexed by it; session
				// values reach the settings only here, not when Settings is replaced.
				settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
			}
		}

		public override bool HasSettingsDialog
		{
			get
			{
				return true;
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
				// Any assigned settings must be CustomReportSettings, or the cast throws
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
				return Templates.DeliveryDishesReport;
			}
		}
	}
}
