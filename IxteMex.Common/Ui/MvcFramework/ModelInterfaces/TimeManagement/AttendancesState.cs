namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Состояние учетных записей
	/// </summary>
	public enum AttendancesState
	{
		/// <summary>
		/// Открытые и закрытые учетные записи отсутствуют
		/// </summary>
		NoAttendances,

		/// <summary>
		/// Имеются открытые учетные записи сверх графика
		/// </summary>
		ScheduleViolations,

		/// <summary>
		/// Имеются открытые учетные записи, но нет сверхурочных записей
		/// </summary>
		OpenAttendances,

		/// <summary>
		/// Открытых учетных записей нет, есть только закрытые
		/// </summary>
		ClosedAttendances
	}
}
