namespace Brarovo.CashServer.Services
{
	/// <summary>Обработчик вывода информации на дисплей покупателя.</summary>
	public interface ICustomerDisplayProcessor
	{
		/// <summary>Вывод на дисплей номенклатуры товаров.</summary>
		/// <param name="dishName">Наименование блюда.</param>
		/// <param name="itemAmount">Итоговое количество добавленного товара.</param>
		/// <param name="totalOrderSum">Итоговая сумма заказа.</param>
		/// <remarks>описание: Карточка заказа, увеличение количества блюда</remarks>
		void ShowOrderItem(string dishName, decimal itemAmount, decimal totalOrderSum);

		/// <summary>Вывод на дисплей удаленного товара.</summary>
		/// <param name="dishName">Наименование блюда.</param>
		/// <param name="itemAmount">Итоговое количество добавленного товара.</param>
		/// <param name="totalOrderSum">Итоговая сумма заказа.</param>
		/// <remarks>
		/// описание: Карточка заказа, уменьшение количества блюда
		/// </remarks>
		void ShowOrderItemDelete(string dishName, decimal itemAmount, decimal totalOrderSum);

		/// <summary>Вывод на дисплей суммы к оплате.</summary>
		/// <param name="totalOrderSum">Итоговая сумма заказа.</param>
		/// <remarks>описание: Карточка заказа; Удаление последней позиции или замена последнего блюда</remarks>
		void ShowTotalSum(decimal totalOrderSum);

		/// <summary>Вывод на дисплей суммы итоговой и суммы внесённой.</summary>
		/// <param name="totalOrderSum">Итоговая сумма заказа.</param>
		/// <param name="payInSum">Сумма оплаты.</param>
		/// <remarks>описание: Добавление оплаты</remarks>
		void ShowPayInSum(decimal totalOrderSum, decimal payInSum);

		/// <summary>Вывод на дисплей суммы итоговой и суммы сдачи.</summary>
		/// <param name="totalPayIn">Суммы заказа, или остаток для полной оплаты в текущей валюте.</param>
		/// <param name="changeSum">Сумма сдачи.</param>
		/// <remarks>
		/// описание: Добавление оплаты; смена валюты оплаты
		/// </remarks>
		void ShowChangeSum(decimal totalPayIn, decimal changeSum);

		/// <summary>Вывод на дисплей процентов скидки.</summary>
		/// <param name="totalOrderSum">Итоговая сумма заказа.</param>
		/// <param name="percent">Процент скидки.</param>
		/// <remarks>
		/// описание: Карточка заказа; Корректировка скидки; Удаление последней позиции
		/// </remarks>
		void ShowDiscount(decimal totalOrderSum, decimal percent);

		/// <summary>Вывод на дисплей процентов наценки.</summary>
		/// <param name="totalOrderSum">Итоговая сумма заказа.</param>
		/// <param name="percent">Процент наценки.</param>
		/// <remarks>
		/// описание: Корректировка наценки; Карточка заказа
		/// </remarks>
		void ShowIncrease(decimal totalOrderSum, decimal percent);

		/// <summary>Вывод на дисплей процентов наценки и скидки.</summary>
		/// <param name="totalOrderSum">Итоговая сумма заказа.</param>
		/// <param name="discountPercent">Процент скидки.</param>
		/// <param name="increasePercent">Процент наценки.</param>
		/// <remarks>
		/// описание: Карточка заказа
		/// </remarks>
		void ShowDiscountAndIncrease(decimal totalOrderSum, decimal discountPercent, decimal increasePercent);

		/// <summary>Вывод на дисплей итоговой суммы с учетом отмены (сторно).</summary>
		/// <param name="totalOrderSum">Итоговая сумма заказа.</param>
		/// <remarks>описание: Отмена заказа</remarks>
		void ShowOrderStorno(decimal totalOrderSum);

		/// <summary>Вывод в дисплей пустого сообщения.</summary>
		/// <remarks>описание: Используется при закрытии всех экранов, начало и окончание сессии</remarks>
		void ClearText();

		/// <summary>Очищение дисплея.</summary>
		/// <remarks>описание: Удаление последней позиции</remarks>
		void ClearTextDelayed();

		/// <summary>Вывода текста в дисплей.</summary>
		/// <remarks>описание: Вход в программу</remarks>
		void ShowLoginViewText();
	}
}
