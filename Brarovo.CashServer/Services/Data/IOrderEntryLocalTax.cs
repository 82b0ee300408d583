using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Клон <see cref="Brarovo.Data.OrderEntryLocalTax"/>. Хранит информацию об одном налоге (местном или внутреннем) блюда в заказе.
	/// </summary>
	public interface IOrderEntryLocalTax {

		/// <summary>
		/// Сумма (в НДС)
		/// </summary>
		ITaxSumEntry Vat { get; }

		/// <summary>
		/// Сумма (удельный налог)
		/// </summary>
		decimal Amount { get; }

		/// <summary>
		/// Содержит информацию о налоге?
		/// </summary>
		bool HasValue { get; }

		/// <summary>
		/// Возвращает цену в зависимости от того, включен ли НДС в сумму налога и стоимость блюда
		/// </summary>
		/// <param name="total">Включительно учитывая всё количество?</param>
		decimal GetPrice (bool total);

		/// <summary>
		/// Возвращает сумму, исключённую из цены по всем налогам. При необходимости производит пересчёт исключённых из цены сумм.
		/// </summary>
		/// <param name="considerVat">Учитывать НДС?</param>
		/// <param name="total">Включительно учитывая всё количество?</param>
		decimal GetExcludedTaxesSum (bool considerVat, bool total);

		/// <summary>
		/// Возвращает сумму, включаемую в цену по всем налогам. При необходимости производит пересчёт включаемых в цену сумм.
		/// </summary>
		/// <param name="considerVat">Учитывать НДС?</param>
		/// <param name="total">Включительно учитывая всё количество?</param>
		decimal GetIncludedTaxesSum (bool considerVat, bool total);

		/// <summary>
		/// Получить сумму скидок калькулятора налогов с учётом всего количества / единицы товара.
		/// </summary>
		decimal GetDiscountsSum (bool total);

		/// <summary>
		/// Процент, сумму которого должен заплатить клиент.
		/// </summary>
		/// <param name="includingVat">Суммировать с классическим НДС.</param>
		/// <param name="includedInPrice">Включён местный налог в сумму?</param>
		/// <param name="excludedFromPrice">Исключён местный налог из суммы?</param>
		/// <param name="nominalPercentage">Брать номинальный процент.</param>
		decimal GetTotalPercentage (bool includingVat, bool includedInPrice, bool excludedFromPrice, bool nominalPercentage = false);

		/// <summary>
		/// Возвращает цену за вычетом всех налогов.
		/// </summary>
		/// <param name="vat">Расчитывать вместе с НДС.</param>
		ITaxSumEntry GetPriceExcludingTaxes (bool vat = false);

		/// <summary>
		/// Возвращает налог по индексу.
		/// </summary>
		ILocalTaxInfo GetTax (int index);

		/// <summary>
		/// Перечисляет все налоги.
		/// </summary>
		IEnumerable<ILocalTaxInfo> GetTaxes ();

		/// <summary>
		/// Поменять знак сумм на противоположный.
		/// </summary>
		IOrderEntryLocalTax InverseSums ();

		/// <summary>
		/// Рассчитать все местные налоги и НДСы.
		/// </summary>
		void CalculateLocalTaxes ();

		/// <summary>
		/// Установить количество.
		/// </summary>
		IOrderEntryLocalTax SetAmount (decimal value);

		/// <summary>
		/// Установить коррекцию для количества.
		/// </summary>
		IOrderEntryLocalTax SetCorrection (IEnumerable<ReturnProductLocalTaxCorrection> taxDataList);
	}
}
