using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data {
	/// <summary>
	/// Parameters of one payment line used when closing an order; turned into a payment
	/// transaction.
	/// </summary>
	public interface IOrderPaymentCloseParameters {
		IPaymentType PaymentType { get; }

		/// <summary>
		/// Payment method chosen within the payment type.
		/// </summary>
		IPaymentMethod PaymentMethod { get; }

		/// <summary>
		/// Описание платежа.
		/// Изменения текста этой строки должны быть согласованы с сервисом массовой обработки.
		/// </summary>
		string Comment { get; }

		/// <summary>
		/// Сумма
		/// </summary>
		decimal Sum { get; }

		/// <summary>
		/// Тип транзакции (приход/расход)
		/// </summary>
		TransactionType TransactionType { get; }

		/// <summary>
		/// Фискальный ли платеж
		/// Либо значение либо null
		/// Если значение null то считаем из PaymentType
		/// </summary>
		bool? NullableIsFiscal { get; }

		/// <summary>
		/// Номер чека в кассовом аппарате для возможности возврата
		/// </summary>
		int ChequeNumber { get; }

		/// <summary>
		/// Id Кассового аппарата прошедшего платеж
		/// </summary>
		string PaymentRegisterId { get; }

		/// <summary>
		/// Платеж по умолчанию для безналичных
		/// </summary>
		bool IsDefaultNonCash { get; }

		/// <summary>
		/// [SRV-5145] Определяет, должен ли платеж фискализироваться внешним механизмом - драйвер ФР или ККМ.
		/// </summary>
		bool IsFiscalizedExternally { get; }

		/// <summary>
		/// [SRV-5145] Определяет, был ли платеж в данной транзакции обработан как скидка.
		/// </summary>
		bool IsProcessedAsDiscount { get; }

		/// <summary>
		/// [SRV-5145] Определяет, должен ли платеж в данной транзакции фискализироваться как скидка.
		/// </summary>
		bool IsFiscalizedAsDiscount { get; }
		
		/// <summary>
		/// Является данная транзакция скидкой.
		/// </summary>
		bool IsDiscount { get; }
		
		/// <summary>
		/// Является платёж по данной транзакции предоплатой.
		/// Предоплата по скидочной карте не является предоплатой в данном контексте.
		/// </summary>
		bool IsPrepay { get; }
		
		/// <summary>
		/// Описывает валюту (если можно так выразиться) денег, которые "прислал клиент".
		/// Если нет информации, то СП передавать null.
		///
		/// Чуть-чуть пояснения:
		/// Пусть в ту-т много копий форма закрытия заказа, в ней будут значения по умолчанию продублированы из PaymentType трижды:
		/// - для суммы клиента вывод суммы на форму;
		/// - для курса обмена вывод курса обмена;
		/// - для суммы к оплате - сумма для пересчета как в обратную сторону так и с обратной стороны.
		/// При изменении значения суммы, меняется и сумма к оплате. При изменении курса обмена, если сумму вводили не последний раз, сумма пересчитывается исходя из аналогичной суммы в другой валюте, если наоборот - сумма к оплате не меняется, пересчета нет.
		/// Если будут добавленные дополнительные транзакции (если сумма больше чем сумма заказа) - они добавляются так, как указано в суммах (суммы как приходят в форму). Этот же значения должны обрабатываться при печати чеков на сервере (суммы по умолчанию ИЛИ введенные извне).
		/// В итоге, используем для расчета вот эту вот перенесенную из закрытия заказа "сырую" информацию.
		/// </summary>
		CurrencyInfo CurrencyInfo { get; }
		/// <summary>
		/// Параметры банковской карты
		/// </summary>
		IBankTransactionDetails BankTransactionDetails { get; }
	}
}
