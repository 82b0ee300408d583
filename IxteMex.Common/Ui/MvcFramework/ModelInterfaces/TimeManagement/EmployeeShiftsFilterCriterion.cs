namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Вариант фильтрации сотрудников по наличию смен
	/// </summary>
	public enum EmployeeShiftsFilterCriterion
	{
		/// <summary>
		/// Показывать всех
		/// </summary>
		All,

		/// <summary>
		/// Только тех, у которых имеются смены
		/// </summary>
		WithShifts
	}
}
