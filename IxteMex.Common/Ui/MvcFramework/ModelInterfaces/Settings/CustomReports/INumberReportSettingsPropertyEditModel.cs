using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Интерфейс модели формы для редактирования значения свойства типа "NUMBER" произвольного отчета
	/// </summary>
	public interface INumberReportSettingsPropertyEditModel : IDisposable
	{
		/// <summary>
		/// Свойство, значение которого нужно установить
		/// </summary>
		INumberReportSettingsPropertyModel Property { get; }

		/// <summary>
		/// Модель числового поля ввода
		/// </summary>
		IBaseDecimalValueInputModel ValueInput { get; }
	}
}
