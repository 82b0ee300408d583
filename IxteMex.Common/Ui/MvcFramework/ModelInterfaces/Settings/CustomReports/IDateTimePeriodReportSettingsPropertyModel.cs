using System;
using System.Reactive.Subjects;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports
{
	/// <summary>
	/// Модель свойства настроек произвольного отчета типа "DATE_TIME"
	/// </summary>
	public interface IDateTimePeriodReportSettingsPropertyModel : IReportSettingsPropertyModel
	{
		/// <summary>
		/// Начало периода
		/// </summary>
		DateTime Begin { get; set; }

		/// <summary>
		/// Конец периода
		/// </summary>
		DateTime End { get; set; }
	}
}
