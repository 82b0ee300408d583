/*
 * Produces a report by running a Razor template held in ReportProperties and keeping the root
 * element of the resulting document as its markup. The constructor checks the properties and
 * creates editable settings only when they define pages; those settings are then refreshed from
 * the cafe session of whichever cash register is assigned. Calculate, or its overload taking a
 * caller-supplied model, must run before GetMarkup.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Controllers.Core;
using IxteMex.PrintTemplates.Reports;
using IxteMex.PrintTemplates.Reports.TemplateModels;

namespace Brarovo.CashServer.Reports {
	internal sealed class CustomReport : Report, IReportWithTemplate {
		private readonly ReportProperties properties;

		/// <summary>
		/// Null until SetXReportSettings is called; passed into the template model by the
		/// parameterless Calculate.
		/// </summary>
		private bool? isXReportFinal;

		private readonly CustomReportSettings settings;

		/// <summary>
		/// Root of the last rendered document; GetMarkup throws InvalidOperationException while it
		/// is null.
		/// </summary>
		private XElement markup;

		public override string Id {
			get {
				return properties.ReportId;
			}
		}

		public override string Name {
			get {
				return properties.Name;
			}
		}

		public override string Category {
			get {
				return properties.CategoryName;
			}
		}

		private ICashRegister cashRegister;
		public override ICashRegister CashRegister {
			get {
				return cashRegister;
			}
			set {
				cashRegister = value;
				// Settings exist only when the properties have pages; otherwise the cafe-session
				// lookup is skipped.
				if(settings != null)
					settings.UpdatePropertyValuesOnCafeSessionChanged(ServiceFactory.Instance.CafeSessions[cashRegister]);
			}
		}

		public override ReportType Type {
			get {
				return properties.ReportType;
			}
		}

		public override ReportRequirements Requirements {
			get {
				return properties.ReportRequirements;
			}
		}

		public override ReportProperties Properties {
			get {
				return properties;
			}
		}

		public override bool IsExternalReport {
			get {
				return false;
			}
		}

		public override bool IsReportVisible {
			get {
				return true;
			}
		}

		public override bool IsIgnoredInSummary {
			get {
				return true;
			}
		}

		public override bool IsOneTime {
			get {
				return false;
			}
		}

		public override bool HasSettingsDialog {
			get {
				return settings != null;
			}
		}

		public override IReportSettings Settings {
			get {
				return settings;
			}
			set {
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Rejects null properties, any source other than CustomTemplateReport, and a blank
		/// template, so a constructed report always holds a non-blank template.
		/// </summary>
		internal CustomReport(ReportProperties properties) {
			if(properties == null) {
				throw new ArgumentNullException("properties");
			}
			if(properties.ReportSource != ReportSource.CustomTemplateReport) {
				throw new ArgumentException("Invalid report source", "properties");
			}
			if(string.IsNullOrWhiteSpace(properties.Template)) {
				throw new ArgumentException("Razor template is empty", "properties");
			}
			this.properties = properties;

			if(properties.Pages.Any()) {
				settings = new CustomReportSettings(properties.Pages);
			}
		}

		public override void Calculate() {
			XDocument document = RazorRunner.GetDocument(new RazorReportTemplateModel(this, isXReportFinal), properties.Template, properties.EngineVersion);
			markup = document.Root;
		}

		/// <summary>
		/// Renders with the given model instead of building one, so isXReportFinal has no effect on
		/// this path; template and engine version are the same.
		/// </summary>
		public void Calculate(ITemplateModel razorReportTemplateModel) {
			if(razorReportTemplateModel == null)
				throw new ArgumentNullException(nameof(razorReportTemplateModel));

			XDocument document = RazorRunner.GetDocument(razorReportTemplateModel, properties.Template,
			                                             properties.EngineVersion);
			markup = document.Root;
		}

		public override XElement GetMarkup() {
			if(markup == null) {
				throw new InvalidOperationException();
			}
			return markup;
		}

		public override bool PrintOnSessionClose(ICashRegister register) {
			return false;
		}

		public override bool ShowSettingsDialog(bool canCancelSettings = true) {
			if(settings == null) {
				throw new InvalidOperationException();
			}
			// The settings dialog is opened through the main-thread dispatcher, and its bool
			// result is returned to the caller.
			return MainThreadDispatcher.Execute(delegate {
				return Controller.ViewManager.ShowCustomReportSettings(settings, Name, canCancelSettings, true);
			});
		}

		/// <summary>
		/// Allowed only for X reports. The isZReport argument is stored as isXReportFinal and takes
		/// effect at the next parameterless Calculate.
		/// </summary>
		internal void SetXReportSettings(bool isZReport) {
			if(properties.ReportType != ReportType.XReport) {
				throw new InvalidOperationException();
			}
			isXReportFinal = isZReport;
		}

		private static IMainThreadDispatcher MainThreadDispatcher {
			get {
				return DiHelper.Container.Resolve<IMainThreadDispatcher>();
			}
		}
	}
}
