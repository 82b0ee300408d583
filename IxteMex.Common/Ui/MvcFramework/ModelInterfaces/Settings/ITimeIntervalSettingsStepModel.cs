using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings
{
	/// <summary>
	/// Модель формы настройки интервала отображения в часах
	/// </summary>
	public interface ITimeIntervalSettingsStepModel : ISettingsStepModelBase
	{
		/// <summary>
		/// Значение свойства "Начало"
		/// </summary>
		DateTime Begin { get; set; }

		/// <summary>
		/// Значение свойства "Конец"
		/// </summary>
		DateTime End { get; set; }

		/// <summary>
		/// Значение свойства "Максимальная ширина колонки со временем"
		/// </summary>
		double TimeColumnMaxWidth { get; }
	}
}
