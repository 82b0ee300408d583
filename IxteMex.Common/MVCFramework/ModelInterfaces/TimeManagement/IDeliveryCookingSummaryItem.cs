namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Представляет статистику по отдельному месту приготовления.
	/// </summary>
	public interface IDeliveryCookingSummaryItem
	{
		/// <summary>
		/// Возвращает название места приготовления.
		/// </summary>
		string CookingPlaceName { get; }

		/// <summary>
		/// Возвращает суммарную сумму заказанных позиций для данного места приготовления.
		/// </summary>
		decimal TotalItemsAmount { get; }

		/// <summary>
		/// Возвращает сумму позиций в этом интервале для данного места приготовления.
		/// </summary>
		decimal ItemsAmount { get; }
	}
}
