namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search
{
	/// <summary>
	/// Режим поиска чека в историческом списке
	/// </summary>
	public enum ClosedOrdersSearchMode
	{
		/// <summary>
		/// По умолчанию - поиск по диапазону дат
		/// </summary>
		DefaultByDate,

		/// <summary>
		/// Расширенный поиск - по диапазону дат
		/// </summary>
		AdvancedByDate,

		/// <summary>
		/// Расширенный поиск - по номеру
		/// </summary>
		AdvancedByNumber,

		/// <summary>
		/// Расширенный поиск - по внешнему номеру
		/// </summary>
		AdvancedByExternalNumber
	}
}
