namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель фильтра учетных записей
	/// </summary>
	public interface IAttendancesFilterModel : IFilterModel<IAttendanceModel>
	{
		/// <summary>
		/// Текущий критерий отбора учетных записей по их состоянию
		/// </summary>
		AttendanceStateFilterCriterion AttendanceStateCriterion { get; set; }
	}
}
