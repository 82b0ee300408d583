using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using Brarovo.Framework.Common;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Параметры закрытия заказа
	/// </summary>
	public interface IOrderCloseParameters {

		/// <summary>
		/// Кассир.
		/// </summary>
		IUser Cashier { get; }

		/// <summary>
		/// Сумма сдачи.
		/// </summary>
		decimal ChangeSum { get; set; }

		/// <summary>
		/// Списание.
		/// </summary>
		bool IsWriteoff { get; }

		/// <summary>
		/// Id закрываемого заказа
		/// </summary>
		Guid OrderId { get; }

		/// <summary>
		/// Событие оплаты заказа.
		/// </summary>
		IOrderPaymentEvent PaymentEvent { get; }

		/// <summary>
		/// Список транзакций.
		/// </summary>
		List<IOrderPaymentTransaction> PaymentTransactions { get; }

		/// <summary>
		/// Транзакции с комиссиями агрегаторов
		/// </summary>
		List<IAggregatorCommissionTransaction> AggregatorCommissionTransactions { get; }

		/// <summary>
		/// Пополнение сдачи на не наличный счет
		/// Вид платежа и сумма пополнения
		/// </summary>
		Pair<IPaymentType, decimal>? NonCashChange { get; }

		/// <summary>
		/// Внешняя денежная касса.
		/// </summary>
		ICashDrawer ExternalCashDrawer { get; }

		/// <summary>
		/// Скрывать ви  на кассовом аппарате
		/// </summary>
		bool NeedHideOnCashRegister { get; }

		/// <summary>
		/// Расширеная информация о подразделении
		/// </summary>
		OrganizationDetailsInfo OrganizationDetails { get; }

		/// <summary>
		/// ПА компания
		/// </summary>
		PaCompanyDetails PaCompanyDetails { get; }

		/// <summary>
		/// Цены в заказе
		/// </summary>
		IOrderPrices OrderPrices { get; }

		/// <summary>
		/// Налоги в заказе
		/// </summary>
		IOrderTaxes OrderTaxes { get; }

		/// <summary>
		/// Скидки, платежи по которым необходимо обработать как скидки.
		/// </summary>
		IReadOnlyCollection<IAppliedDiscountItem> DiscountsForPaymentsProcessedAsDiscount { get; }

		/// <summary>
		/// Скидки, платежи по которым необходимо фискализировать как скидки.
		/// </summary>
		IReadOnlyCollection<IAppliedDiscountItem> DiscountsForPaymentsFiscalizedAsDiscount { get; }

		/// <summary>
		/// Добавить транзакцию.
		/// </summary>
		void AddTransaction(IOrderPaymentTransaction paymentTransaction);

		/// <summary>
		/// Создать событие оплаты.
		/// </summary>
		IOrderPaymentEvent BuildPaymentEvent(Orders.IBaseOrder order);

		/// <summary>
		/// Получить информацию о закрытии.
		/// </summary>
		IOrderCloseInfo GetCloseInfo();

		/// <summary>
		/// Обновить время закрытия.
		/// </summary>
		void UpdateCloseTime(DateTime newCloseTime);

		/// <summary>
		/// Задать тип оплаты для списания.
		/// </summary>
		/// <param name="paymentItem">Позиция оплаты, на которую будет списана сумма заказа при его списании.</param>
		void SetDocumentPaymentItem(IPaymentItem paymentItem);

		/// <summary>
		/// Информация об отмене (удалении) заказа
		/// </summary>
		ChequeAdditionalInfo ChequeAdditionalInfo { get; }

		/// <summary>
		/// Параметры отмены (удаления) доставочного заказа
		/// </summary>
		DeliveryCancellationParams DeliveryCancellation { get; }

		/// <summary>
		/// Актуальная для данной транзакции система налогообложения
		/// </summary>
		TaxationSystem TaxationSystem { get; }

		/// <summary>
		/// Нужно ли открывать денежный ящик при закрытии заказа.
		/// </summary>
		bool NeedOpenDrawer { get; }

		/// <summary>
		/// Необходимо ли печать квитанции ESC/POS для электронной подписи
		/// </summary>
		bool IsNeedPrintEInvoiceCheque { get; }

		/// <summary>
		/// Округление заказа после удаления всех скидок (суммируется с учетом знака)
		/// </summary>
		decimal NondiscountRoundingSum { get; }
	}
}
