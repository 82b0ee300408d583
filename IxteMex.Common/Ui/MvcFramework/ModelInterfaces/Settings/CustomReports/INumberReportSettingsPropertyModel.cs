using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Модель свойства настроек произвольного отчета типа "NUMBER"
	/// </summary>
	public interface INumberReportSettingsPropertyModel : IReportSettingsPropertyModel
	{
		/// <summary>
		/// Тип свойства настроек
		/// </summary>
		NumberReportParameterKind ParameterKind { get; }

		/// <summary>
		/// Создает и возвращает новый экземпляр модели <see cref="IBaseDecimalValueInputModel"/> для
		/// ввода значения свойства.
		/// </summary>
		IBaseDecimalValueInputModel CreateValueInputModel();

		/// <summary>
		/// Значение свойства настроек
		/// </summary>
		decimal Value { get; set; }

		/// <summary>
		/// Строковое представление значения свойства
		/// </summary>
		string StringValue { get; }
	}
}
