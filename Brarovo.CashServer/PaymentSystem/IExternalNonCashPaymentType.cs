using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.PaymentSystem {
	// An older form of the interface built from Brarovo.CashServer/Services/Data/Payment/IExternalNonCashPaymentType.cs,
	// which 017's NonCashPaymentType implements against; nothing calls this one.
#if OLDER_EXTERNAL_PAYMENT_TYPE_API
	/// <summary>
	/// Вид формы оплаты, создаваемой с помощью внешнего модуля (плагина)
	/// </summary>
	public interface IExternalNonCashPaymentType {
		/// <summary>
		/// Возвращает вид формы оплаты.
		/// </summary>
		TransactionType TransactionType { get; }

		/// <summary>
		/// Создает новый объект расчета.
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <param name="basePaymentType">Создаваемая форма оплаты</param>
		/// <returns>Созданный расчет</returns>
		IPaymentItem CreatePaymentItem(IBaseOrder order, NonCashPaymentType basePaymentType);
		/// <summary>
		/// Each Vn method serves plugins of the matching ApiVersion; additionalData is opaque to
		/// the core and passed through unchanged.
		/// </summary>
		IPaymentItem CreatePaymentItemV4(IBaseOrder order, NonCashPaymentType basePaymentType, object additionalData);
		
		/// <summary>
		/// Создает расчет для указанных данных
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <param name="basePaymentType">Базовая форма расчета, для которой создаётся расчет</param>
		/// <param name="additionalData">Дополнительные данные для расчета</param>
		IPaymentItem CreatePaymentItemV5(IBaseOrder order, NonCashPaymentType basePaymentType, object additionalData);

		/// <summary>
		/// Pairs with GetAdditionalDataV6, which should return data of the shape this method
		/// accepts.
		/// </summary>
		IPaymentItem CreatePaymentItemV6(IBaseOrder order, NonCashPaymentType basePaymentType, object additionalData);

		/// <summary>
		/// Возвращает дополнительные данные о расчете
		/// </summary>
		/// <param name="paymentItem">Расчет</param>
		/// <returns>Дополнительные данные расчета</returns>
		object GetAdditionalDataV4(IPaymentItem paymentItem);

		/// <summary>
		/// Возвращает дополнительные данные о расчете
		/// </summary>
		/// <param name="paymentItem">Расчет</param>
		/// <returns>Дополнительные данные расчета</returns>
		object GetAdditionalDataV5(IPaymentItem paymentItem);

		/// <summary>
		/// Counterpart of CreatePaymentItemV6 for reading back the plugin-specific data of an
		/// existing payment item.
		/// </summary>
		object GetAdditionalDataV6(IPaymentItem paymentItem);
	}
#endif
}
