using System;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;

namespace Brarovo.CashServer.Reports
{
	/// <summary>
	/// Обертка отчета.
	/// </summary>
	internal sealed class ReportWrapper : IReport
	{
		#region fields
		/// <summary>
		/// Обернутый отчет.
		/// </summary>
		private readonly IReport report;
		#endregion

		#region constructor
		/// <summary>
		/// Создает обертку отчета по заданному отчету и свойствам.
		/// </summary>
		/// <param name="report">Отчет.</param>
		/// <param name="properties">Свойства.</param>
		/// <param name="isDeleted">Флаг удаления отчета.</param>
		/// <exception cref="ArgumentNullException"><paramref name="report"/> is null or <paramref name="properties"/> is null.</exception>
		/// <exception cref="ArgumentException">Invalid report source. (Parameter <paramref name="properties"/>.)</exception>
		internal ReportWrapper(IReport report, ReportProperties properties, bool isDeleted = false)
		{
			if (report == null)
				throw new ArgumentNullException(nameof(report));
			if (properties == null)
				throw new ArgumentNullException(nameof(properties));
			// A wrapper needs a real report source; None is rejected.
			if (properties.ReportSource == ReportSource.None)
				throw new ArgumentException("Invalid report source", nameof(properties));
			this.report = report;
			Properties = properties;
			// The deleted flag is fixed here and not taken from the wrapped report.
			IsDeleted = isDeleted;
		}
		#endregion

		#region Implementation of IReport
		/// <inheritdoc />
		public string Id => report.Id;

		/// <inheritdoc />
		public int EngineVersion => Properties.EngineVersion;

		/// <inheritdoc />
		public string Name => Properties.Name;

		/// <inheritdoc />
		public string Category => Properties.CategoryName;

		/// <inheritdoc />
		public ICashRegister CashRegister
		{
			get => report.CashRegister;
			// Writes go to the wrapped report, so its own setter logic still runs.
			set => report.CashRegister = value;
		}

		/// <inheritdoc />
		public ReportType Type => report.Type;

		/// <inheritdoc />
		public ReportRequirements Requirements => report.Requirements;

		/// <inheritdoc />
		public ReportProperties Properties { get; }

		/// <inheritdoc />
		public bool IsExternalReport => report.IsExternalReport;

		/// <inheritdoc />
		public bool IsReportVisible => report.IsReportVisible;

		/// <inheritdoc />
		public bool IsIgnoredInSummary => report.IsIgnoredInSummary;

		/// <inheritdoc />
		public bool IsOneTime => report.IsOneTime;

		/// <inheritdoc />
		public bool HasSettingsDialog => report.HasSettingsDialog;

		/// <inheritdoc />
		public IReportSettings Settings
		{
			get => report.Settings;
			// Settings live in the wrapped report; the wrapper keeps no copy.
			set => report.Settings = value;
		}

		/// <inheritdoc />
		public bool IsDeleted { get; }

		/// <inheritdoc />
		public void Calculate()
		{
			report.Calculate();
		}

		/// <inheritdoc />
		public XElement GetMarkup()
		{
			return report.GetMarkup();
		}

		/// <inheritdoc />
		public object GetBodyMarkup()
		{
			return report.GetBodyMarkup();
		}

		/// <inheritdoc />
		public bool PrintOnSessionClose(ICashRegister cashRegister)
		{
			return report.PrintOnSessionClose(cashRegister);
		}

		/// <inheritdoc />
		public bool ShowSettingsDialog(bool canCancelSettings = true)
		{
			return report.ShowSettingsDialog(canCancelSettings);
		}

		/// <inheritdoc />
		public IReportWithTemplate AsIReportWithTemplate()
		{
			// A plain cast instead of delegating, so a wrapped report counts as templated exactly
			// when its type implements the interface.
			return report as IReportWithTemplate;
		}

		/// <inheritdoc />
		public void LoadSettings()
		{
			report.LoadSettings();
		}

		/// <inheritdoc />
		public void SaveSettings()
		{
			report.SaveSettings();
		}

		/// <inheritdoc />
		public void OnShowReport()
		{
			report.OnShowReport();
		}

		/// <inheritdoc />
		public void OnPrintReport()
		{
			report.OnPrintReport();
		}
		#endregion
	}
}
