namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Тип скидки-карты
	/// </summary>
	public interface ICardDiscountType : IBaseDiscountType
	{
		/// <summary>
		/// Количество цифр частичного сокрытия десятичного номера скидочной карты
		/// </summary>
		int NumOfPrintedDigits { get; }

		/// <summary>
		/// Печатать ли детализированную информацию о карте в предчеке
		/// </summary>
		bool PrintDetailedInPrecheque { get; }

		/// <summary>
		/// Приоритет применения карты для бонусной карты 5.0
		/// </summary>
		int? ApplicationPriority { get; }

		/// <summary>
		/// Можно ли применить скидку выборочно
		/// </summary>
		bool CanBeAppliedSelectively { get; }

		/// <summary>
		/// Минимальная сумма заказа для применения скидки
		/// </summary>
		decimal? MinOrderSum { get; }

        /// <summary>
        /// Тип карты данной скидки
        /// </summary>
        IDiscountKind DiscountKind { get; }

        /// <summary>
        /// Является ли скидка картой бонусной карты 5.1
        /// </summary>
        bool IsBraratroCard51Discount { get; }
    }
}
