using System;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Событие продажи позиции.
	/// </summary>
	public interface IItemSaleEvent {
		/// <summary>
		/// Включен ли НДС для суммы выручки.
		/// </summary>
		bool NdsEnabled { get; set; }

		/// <summary>
		/// Сумма НДС (фискальная)
		/// </summary>
		decimal NdsSumFiscal { get; }

		/// <summary>
		/// Id события с которого была списана продажа
		/// Может быть и доставкой и обычным заказом.
		/// </summary>
		Guid? SourceEventId { get; set; }

		/// <summary>
		/// Количество
		/// </summary>
		decimal DishAmount { get; set; }

		/// <summary>
		/// Истинная выручка по товару (AC-730)
		/// Сумма выручки за вычетом скидки
		/// </summary>
		decimal DishSumAfterDiscount { get; set; }

		/// <summary>
		/// Цена
		/// </summary>
		decimal DishPrice { get; set; }
	}
}
