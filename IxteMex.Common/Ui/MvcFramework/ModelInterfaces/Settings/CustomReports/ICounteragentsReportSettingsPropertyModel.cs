using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Модель свойства настроек произвольного отчета типа "COUNTERAGENTS"
	/// </summary>
	public interface ICounteragentsReportSettingsPropertyModel : IReportSettingsPropertyModel
	{
		/// <summary>
		/// Тип свойства настроек
		/// </summary>
		CounteragentsReportParameterKind CounteragentType { get; }

		/// <summary>
		/// Значение свойства настроек
		/// </summary>
		/// <remarks>
		/// Если <see cref="IsAllCounteragentsSelected"/> равно <c>true</c>, то значение этого свойства не имеет смысла.
		/// </remarks>
		IUser SelectedCounteragent { get; set; }

		/// <summary>
		/// Возвращает <c>true</c>, если выбор пал на значение "Все контрагенты"
		/// </summary>
		bool IsAllCounteragentsSelected { get; set; }
	}
}
