namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель данных для строки с описанием объема работы каждого цеха
    /// </summary>
    public interface IDeliveryCookingSummaryItem
    {
	    /// <summary>
	    /// Наименование цеха
	    /// </summary>
	    string CookingPlaceName { get; }

	    /// <summary>
	    /// Полное количество кухонных блюд, ожидающих приготовления во всех
	    /// заказах для этого цеха, независимо от времени получения доставки
	    /// </summary>
	    decimal TotalItemsAmount { get; }

		/// <summary>
		/// Количество кухонных блюд, ожидающих приготовления в заказах
		/// для этого цеха именно для выбранного интервала
		/// </summary>
		decimal ItemsAmount { get; }
	}
}
