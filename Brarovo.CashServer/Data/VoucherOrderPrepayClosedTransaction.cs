using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Транзакция гашения предоплаты, выполненной ваучером.
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
	public sealed class VoucherOrderPrepayClosedTransaction : Entities.VoucherOrderTransaction, IOrderPrepayClosedTransaction
	{
		/// <summary>
		/// Код транзакции в БД.
		/// </summary>
		public const string Code = "VouchPCT";

		/// <summary>
		/// Создает объект, используемый для копирования данных с сервера.
		/// </summary>
		public VoucherOrderPrepayClosedTransaction()
		{
			// Used when loading, so a row read back keeps the VouchPCT code. This Code is declared
			// without "new", unlike its siblings.
			this.EventCode = Code;
		}

		/// <summary>
		/// Создает объект, используемый для генерации новой транзакции.
		/// </summary>
		/// <param name="paymentType">Тип платежа</param>
		/// <param name="sum">Сумма</param>
		/// <param name="cafeSession">Сессия транзакции</param>
		/// <param name="orderId">Идентификатор заказа</param>
		/// <param name="cashier">Кассир на смене, от имени которого проводится транзакция</param>
		/// <param name="paymentRegisterId"> Устройство оплаты, по которому проводится транзакция</param>
		/// <param name="isDefaultNonCash"> Транзакция является безналичным типом платежа по умолчанию, всегда присутствующим в системе</param>
		/// <param name="externalCashDrawer"> Внешний денежный ящик для фискализации</param>
		/// <param name="isPurchase"> Транзакция производится при покупке прав </param>
		/// <param name="isWaiterDebt"> Признак того, что платеж создан отрицательным, только для учета получателя. Такая транзакция не пожет быть учтена в кассе.</param>
		public VoucherOrderPrepayClosedTransaction(IPaymentType paymentType, decimal sum, ICafeSession cafeSession, Guid orderId, IUser cashier, string paymentRegisterId, bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
			: base(paymentType, sum, cafeSession, cashier, orderId, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.PrepayAccount, TransactionType.PREPAY_CLOSED, paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt)
		{
			// Posts RevenueIncoming to the prepay account as PREPAY_CLOSED, so the cheque number
			// is 0; the register id and default non-cash flag are passed to the base. EventCode is
			// set last so the voucher-closing code is the one that is stored.
			CashFlowCategory = paymentType.CashFlowCategory;
			EventCode = Code;
		}
	}
}
