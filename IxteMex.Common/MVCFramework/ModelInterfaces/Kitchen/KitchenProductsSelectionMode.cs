namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Способы выделения в панели кухня
	/// </summary>
	public enum KitchenProductsSelectionMode
	{
		/// <summary>
		/// Ничего не выделено
		/// </summary>
		None,

		/// <summary>
		/// Выделенные блоки
		/// </summary>
		Block,

		/// <summary>
		/// Выделеный отдельный элемент
		/// </summary>
		Item
	}
}
