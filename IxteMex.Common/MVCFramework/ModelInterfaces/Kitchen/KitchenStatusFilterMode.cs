namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Режим фильтра
	/// </summary>
	public enum KitchenStatusFilterMode
	{
		/// <summary>
		/// Нет
		/// </summary>
		None,

		/// <summary>
		/// Обычный
		/// </summary>
		Regular,

		/// <summary>
		/// Перезапуск
		/// </summary>
		Recall
	}
}
