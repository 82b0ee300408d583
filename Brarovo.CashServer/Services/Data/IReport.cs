using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using Brarovo.Framework.Common.Print.Tags.Xml;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportType = Brarovo.CashServer.Services.Data.Reports.ReportType;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// A report: calculation, markup, settings and show or print hooks.
	/// </summary>
	public interface IReport
	{
		string Id { get; }

		string Name { get; }

		string Category { get; }

		/// <summary>
		/// Call Calculate before reading markup.
		/// </summary>
		void Calculate();

		/// <summary>
		/// Ставится автоматически для отчетов, которые возвращают true из метода RequiresCashRegistrySelect
		/// </summary>
		ICashRegister CashRegister { get; set; }

		/// <summary>
		/// Представление отчета
		/// </summary>
		XElement GetMarkup();

		/// <summary>
		/// Представление body
		/// </summary>
		object GetBodyMarkup();

		/// <summary>
		/// Type, requirements and properties describe how the report is handled.
		/// </summary>
		ReportType Type { get; }
			
		ReportRequirements Requirements { get; }

		ReportProperties Properties { get; }

		/// <summary>
		///	Отчет будет браться из COM'овской библиотеки и отображаться в FM'e. Если true,
		/// то методы GetMarkup и GetBodyMarkup не вызываются, а HasCustomFrontComponent,
		/// OnShowReport и OnPrintReport игнорируются. Отчет просто отображается в FM'e и всё (если, конечно,
		/// RequiresCashRegistrySelect возвращает false)
		/// </summary>
		/// <remarks>
		/// При рефакторинге следует избавиться от этого свойства, заменив его, например, на ReportRequirements.None
		/// </remarks>
		[System.Obsolete("При рефакторинге следует избавиться от этого свойства, заменив его, например, на ReportRequirements.None")] bool IsExternalReport { get; }

		/// <summary>
		/// Если нужно скрывать конкретный отчет, а не все отчеты категории.
		/// </summary>
		bool IsReportVisible { get; }

		/// <summary>
		/// Whether the report prints when a session closes on the given register.
		/// </summary>
		bool PrintOnSessionClose(ICashRegister cashRegister);

		bool IsIgnoredInSummary { get; }

		/// <summary>
		/// Marks a report that is shown only once.
		/// </summary>
		bool IsOneTime { get; }

		/// <summary>
		/// Returns a bool; canCancelSettings set to false stops the user from cancelling the
		/// settings dialog.
		/// </summary>
		bool ShowSettingsDialog(bool canCancelSettings = true);

		bool HasSettingsDialog { get; }

		IReportSettings Settings { get; set; }

		bool IsDeleted { get; }

		/// <summary>
		/// Gives the template form of this report.
		/// </summary>
		IReportWithTemplate AsIReportWithTemplate();

		/// <summary>
		/// LoadSettings and SaveSettings move Settings to and from storage.
		/// </summary>
		void LoadSettings();

		void SaveSettings();

		void OnShowReport();

		void OnPrintReport();
	}

	/// <summary>
	/// A report that yields several markup documents.
	/// </summary>
	public interface IReportMultiple : IReport
	{
		IEnumerable<Doc> GetMarkups();
	}

	/// <summary>
	/// A report calculated from a Razor template model.
	/// </summary>
	public interface IReportWithTemplate
	{
		void Calculate(ITemplateModel razorReportTemplateModel);
	}
}
