namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
    /// <summary>
	/// Вариант фильтрации сотрудников по наличию учетных записей
	/// </summary>
	public enum EmployeeAttendancesFilterCriterion
	{
		/// <summary>
		/// Показывать всех
		/// </summary>
		All,

		/// <summary>
		/// Только тех, у которых имеются учетные записи
		/// </summary>
		WithAttendances
	}
}
