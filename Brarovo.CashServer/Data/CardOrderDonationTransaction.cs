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
	/// Транзакция начисления чаевых за вносимый за продажу безналичный платеж.
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
	public sealed class CardOrderDonationTransaction : CardOrderTransaction, IOrderDonationTransaction
	{
		/// <summary>
		/// Код транзакции в БД.
		/// </summary>
		public new const string Code = "NODT";

		/// <summary>
		/// Создает объект, используемый для копирования данных с сервера.
		/// </summary>
		public CardOrderDonationTransaction()
		{
			// Used when loading, so a row read back keeps the NODT code before column values are
			// filled in.
			this.EventCode = Code;
		}

		/// <summary>
		/// Создает объект, используемый для генерации новой транзакции.
		/// </summary>
		/// <param name="paymentType">Тип платежа</param>
		/// <param name="donationType">Вид донации</param>
		/// <param name="accountFrom">Откуда передаются средства</param>
		/// <param name="sum">Сумма</param>
		/// <param name="cafeSession">Сессия транзакции</param>
		/// <param name="orderId">Идентификатор заказа</param>
		/// <param name="cashier">Кассир на смене, сделавший транзакцию</param>
		public CardOrderDonationTransaction(IPaymentType paymentType, IDonationType donationType, IAccount accountFrom, decimal sum, ICafeSession cafeSession, Guid orderId, IUser cashier)
			: base(paymentType, sum, cafeSession, cashier, orderId, accountFrom, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming, TransactionType.TIPS, cashier)
		{
			// Same rule as the cash tip: hidden on the register, posted to RevenueIncoming as
			// TIPS, with the cashier as counteragent; no currency info is passed for card tips.
			NullableIsHiddenOnCashRegister = true;
			DonationType = donationType;
			EventCode = Code;
		}
	}
}
