namespace IxteMex.Common.MVCFramework.ModelInterfaces.Search
{
	/// <summary>
	/// Selects which fields a closed-order search uses, either date-based or by number.
	/// </summary>
	public enum ClosedOrdersSearchMode
	{
		/// <summary>
		/// Поиск по дате дня, бонусам, скидкам, комментарию.
		/// </summary>
		DefaultByDate,
		/// <summary>
		/// Поиск по дате операционного дня, бонусам, скидкам, комментарию.
		/// </summary>
		AdvancedByDate,
		/// <summary>
		/// Поиск по номеру и дате операционного дня.
		/// </summary>
		AdvancedByNumber
	}
}
