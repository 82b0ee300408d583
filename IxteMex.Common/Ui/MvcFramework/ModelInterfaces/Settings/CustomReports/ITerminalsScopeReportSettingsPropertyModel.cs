using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Data.Reports;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Модель параметра произвольного отчета типа "TERMINALS_SCOPE"
	/// </summary>
	public interface ITerminalsScopeReportSettingsPropertyModel : IReportSettingsPropertyModel
	{
		/// <summary>
		/// Значение параметра, выбранное в результате взаимодействия с пользователем
		/// </summary>
		TerminalsScopeReportParameterValue Value { get; set; }
	}
}
