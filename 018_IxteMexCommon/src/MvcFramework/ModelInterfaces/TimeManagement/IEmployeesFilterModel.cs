namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Представляет фильтр к сотрудникам по разным критериям
	/// </summary>
	public interface IEmployeesFilterModel : IFilterModel<IEmployeeModel>
	{
		/// <summary>
		/// Критерий фильтра для сотрудников по графику работы
		/// </summary>
		EmployeeShiftsFilterCriterion ShiftsCriterion { get; set; }

		/// <summary>
		/// Критерий фильтра для сотрудников по приходу/уходу
		/// </summary>
		EmployeeAttendancesFilterCriterion AttendancesCriterion { get; set; }

		/// <summary>
		/// Критерий фильтра для сотрудников по отделу
		/// </summary>
		EmployeeDepartmentFilterCriterion DepartmentCriterion { get; set; }
	}
}
