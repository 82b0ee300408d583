using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Транзакция гашения предоплаты, выполненной наличными.
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
	public sealed class CashOrderPrepayClosedTransaction : CashOrderTransaction, IOrderPrepayClosedTransaction
	{
		/// <summary>
		/// Код транзакции в БД.
		/// </summary>
		public new const string Code = "COPPCT";

		/// <summary>
		/// Создает объект, используемый для копирования данных с сервера.
		/// </summary>
		public CashOrderPrepayClosedTransaction()
		{
			// Used when loading, so a row read back keeps the COPPCT code.
			this.EventCode = Code;
		}

		/// <summary>
		/// Создает объект, используемый для генерации новой транзакции.
		/// </summary>
		/// <param name="paymentType">Тип платежа</param>
		/// <param name="cashier">Кассир на смене, от имени которого проводится данная транзакция</param>
		/// <param name="sum">Сумма</param>
		/// <param name="cafeSession">Сессия транзакции</param>
		/// <param name="orderId">Идентификатор заказа</param>
		/// <param name="externalCashDrawer"> Внешний денежный ящик для фискализации</param>
		/// <param name="isPurchase"> Транзакция производится при покупке прав </param>
		/// <param name="isWaiterDebt"> Признак того, что платеж создан отрицательным, только для учета получателя. Такая транзакция не пожет быть учтена в кассе.</param>
		/// <param name="currencyInfo">Информация о валюте</param>
		public CashOrderPrepayClosedTransaction(IPaymentType paymentType, IUser cashier, decimal sum, ICafeSession cafeSession, Guid orderId, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt, CurrencyInfo currencyInfo)
			: base(paymentType, sum, cafeSession, cashier, orderId, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.PrepayAccount, TransactionType.PREPAY_CLOSED, externalCashDrawer, isPurchase, isWaiterDebt, currencyInfo)
		{
			// Money moves from RevenueIncoming back to the prepay account with type PREPAY_CLOSED,
			// which makes the base constructor store cheque number 0. The cash-flow category is
			// reassigned after the base constructor finishes; EventCode is set last so it
			// overrides whatever code the base constructors assigned.
			CashFlowCategory = paymentType.CashFlowCategory;
			EventCode = Code;
		}
	}
}
