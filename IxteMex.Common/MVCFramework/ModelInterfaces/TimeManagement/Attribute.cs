namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Фильтр по состоянию приходов/уходов.
	/// </summary>
	public enum AttendanceStateFilterCriterion
	{
		/// <summary>
		/// Без фильтра.
		/// </summary>
		All = 0,
		/// <summary>
		/// Открытые приходы/уходы.
		/// </summary>
		Open = 1,
		/// <summary>
		/// Закрытые приходы/уходы.
		/// </summary>
		Closed = 2,
		/// <summary>
		/// Приходы/уходы в оплачиваемом интервале, не принятые директором и не измененные на время смен.
		/// </summary>
		InGrayZone = 3
	}

	/// <summary>
	/// Summary of one employee's attendances; AttendancesState on the employee model holds it.
	/// </summary>
	public enum AttendancesState
	{
		/// <summary>
		/// No attendances and no shift violations.
		/// </summary>
		NoAttendances,
		/// <summary>
		/// Нет приходов/уходов и есть нарушения смен.
		/// </summary>
		ScheduleViolations,
		/// <summary>
		/// Есть открытые приходы, но нет открытых уходов.
		/// </summary>
		OpenAttendances,
		/// <summary>
		/// Все приходы/уходы закрыты.
		/// </summary>
		ClosedAttendances
	}

	/// <summary>
	/// Типы фильтров по приходам/уходам.
	/// </summary>
	public enum EmployeeAttendancesFilterCriterion
	{
		/// <summary>
		/// Без фильтра.
		/// </summary>
		All = 0,

		/// <summary>
		/// С приходами/уходами или нарушениями смен.
		/// </summary>
		WithAttendances = 1,
	}

	/// <summary>
	/// Типы фильтров по отделу.
	/// </summary>
	public enum EmployeeDepartmentFilterCriterion
	{
		/// <summary>
		/// Без фильтра.
		/// </summary>
		All = 0,

		/// <summary>
		/// Текущий отдел.
		/// </summary>
		CurrentDepartment = 1,
	}

	/// <summary>
	/// Типы фильтров по сменам.
	/// </summary>
	public enum EmployeeShiftsFilterCriterion
	{
		/// <summary>
		/// Без фильтра.
		/// </summary>
		All = 0,

		/// <summary>
		/// Со сменами или нарушениями смен.
		/// </summary>
		WithShifts = 1,
	}

	/// <summary>
	///  Перечень полей, за которые отвечают кнопки цифровой панели.
	/// </summary>
	public enum HourMinuteDigit
	{
		/// <summary>
		/// Zero means no numpad field is selected.
		/// </summary>
		NotSelected = 0,
		/// <summary>
		/// Digit positions of an hh:mm value, counted from the lowest minute digit to the highest
		/// hour digit.
		/// </summary>
		MinuteLo,
		MinuteHi,
		HourLo,
		HourHi,
	}
}
