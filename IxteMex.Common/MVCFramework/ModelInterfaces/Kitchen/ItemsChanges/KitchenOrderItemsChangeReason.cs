namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.ItemsChanges
{
	/// <summary>
	/// Причины изменения блюд в заказе на кухне
	/// </summary>
	public enum KitchenOrderItemsChangeReason
	{
		/// <summary>
		/// Инициализация
		/// </summary>
		Initialization,

		/// <summary>
		/// Изменился заказ
		/// </summary>
		OrderChanged,

		/// <summary>
		/// Изменился статус
		/// </summary>
		StatusChanged,

		/// <summary>
		/// Изменился фильтр
		/// </summary>
		FilterChanged,

		/// <summary>
		/// Изменил статус повар
		/// </summary>
		StatusChangedByCook
	}
}
