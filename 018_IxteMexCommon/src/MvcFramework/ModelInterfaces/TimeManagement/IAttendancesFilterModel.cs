namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Представляет фильтр для отображения приходов и уходов.
	/// </summary>
	public interface IAttendancesFilterModel : IFilterModel<IAttendanceModel>
	{
		/// <summary>
		/// Возвращает и устанавливает представление фильтра по состоянию приходов/уходов в модели представления.
		/// </summary>
		AttendanceStateFilterCriterion AttendanceStateCriterion { get; set; }
	}
}
