namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель фильтра сотрудников по наличию смены
	/// </summary>
	public interface IEmployeesFilterModel : IFilterModel<IEmployeeModel>
	{
		/// <summary>
		/// Текущий критерий отбора сотрудников по наличию смены
		/// </summary>
		EmployeeShiftsFilterCriterion ShiftsCriterion { get; set; }

		/// <summary>
		/// Текущий критерий отбора сотрудников по наличию учетной записи
		/// </summary>
		EmployeeAttendancesFilterCriterion AttendancesCriterion { get; set; }

		/// <summary>
		/// Текущий критерий отбора сотрудников по текущему отделу
		/// </summary>
		EmployeeDepartmentFilterCriterion DepartmentCriterion { get; set; }
	}
}
