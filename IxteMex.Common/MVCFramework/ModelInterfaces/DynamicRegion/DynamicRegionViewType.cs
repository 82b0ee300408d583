namespace IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion
{
	public enum DynamicRegionViewType
	{
		/// <summary>
		/// Иерархическое меню
		/// </summary>
		HierarchicalMenu,
		/// <summary>
		/// Плагинное меню "Карты и Акции".
		/// </summary>
		LoyaltyActionsMenu,
		/// <summary>
		/// Меню акций по комбо.
		/// </summary>
		ComboMenu
	}
}
