namespace IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion
{
	/// <summary>
	/// Shared tile grid settings and navigation state for the menus of the dynamic region.
	/// </summary>
	public interface IBaseDynamicRegionMenuModel
	{
		/// <summary>
		/// True when the menu is below its root level and can go back up.
		/// </summary>
		bool CanDrillUp { get; }

		/// <summary>
		/// Возвращает или задает количество столбцов плиток.
		/// </summary>
		int ColumnsCount { get; set; }

		/// <summary>
		/// Возвращает или задает количество строк плиток.
		/// </summary>
		int RowsCount { get; set; }
	}
}
