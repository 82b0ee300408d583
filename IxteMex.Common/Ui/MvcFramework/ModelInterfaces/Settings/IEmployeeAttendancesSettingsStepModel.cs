namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings
{
	/// <summary>
	/// Модель формы настройки отображения учета рабочего времени
	/// </summary>
	public interface IEmployeeAttendancesSettingsStepModel : ISettingsStepModelBase
	{
		/// <summary>
		/// Значение свойства "Включить незакрытые учетные записи"
		/// </summary>
		bool IncludeOpenAttendances { get; set; }

		/// <summary>
		/// Значение свойства "Включить учетные записи, открытые ранее начала периода"
		/// </summary>
		bool IncludeAttendancesOpenedBeforePeriodBegin { get; set; }

		/// <summary>
		/// Значение свойства "Включить учетные записи, закрытые позднее окончания периода"
		/// </summary>
		bool IncludeAttendancesClosedAfterPeriodEnd { get; set; }
	}
}
