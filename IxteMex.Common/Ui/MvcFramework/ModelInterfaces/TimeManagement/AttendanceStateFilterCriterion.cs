namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
    /// <summary>
	/// Вариант фильтрации учетных записей по их состоянию
	/// </summary>
	public enum AttendanceStateFilterCriterion
    {
        /// <summary>
        /// Показывать все учетные записи
        /// </summary>
        All,

        /// <summary>
        /// Только открытые учетные записи
        /// </summary>
        Open,

        /// <summary>
        /// Только закрытые учетные записи
        /// </summary>
        Closed,

        /// <summary>
        /// Только учетные записи, помеченные как требующие внимания
        /// (выяснения причин слишком большой продолжительности)
        /// </summary>
        InGrayZone
    }
}
