namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Вариант фильтрации сотрудников по признаку принадлежности к текущему отделу
    /// </summary>
	public enum EmployeeDepartmentFilterCriterion
    {
        /// <summary>
        /// Показывать всех
        /// </summary>
        All,

        /// <summary>
        /// Только сотрудников текущего отдела
        /// </summary>
        CurrentDepartment
    }
}
