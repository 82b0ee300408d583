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
	/// Транзакция начисления чаевых за вносимый за продажу наличный платеж.
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
	public sealed class CashOrderDonationTransaction : CashOrderTransaction, IOrderDonationTransaction
	{
		/// <summary>
		/// Код транзакции в БД.
		/// </summary>
		public new const string Code = "CODT";

		/// <summary>
		/// Создает объект, используемый для копирования данных с сервера.
		/// </summary>
		public CashOrderDonationTransaction()
		{
			// Used when loading, so a row read back keeps the CODT code before column values are
			// filled in.
			this.EventCode = Code;
		}

		/// <summary>
		/// Создает объект, используемый для генерации новой транзакции.
		/// </summary>
		/// <param name="paymentType">Тип платежа</param>
		/// <param name="donationType">Вид донации</param>
		/// <param name="accountFrom">Откуда передаются средства</param>
		/// <param name="cashier">Кассир на смене, сделавший транзакцию</param>
		/// <param name="sum">Сумма</param>
		/// <param name="cafeSession">Сессия транзакции</param>
		/// <param name="orderId">Идентификатор заказа</param>
		/// <param name="currencyInfo"> Информация о валюте </param>
		public CashOrderDonationTransaction(IPaymentType paymentType, IDonationType donationType, IAccount accountFrom, IUser cashier, decimal sum, ICafeSession cafeSession, Guid orderId, CurrencyInfo currencyInfo)
			: base(paymentType, sum, cafeSession, cashier, orderId, accountFrom, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming, TransactionType.TIPS, currencyInfo, cashier)
		{
			// Tips are hidden on the cash register and posted from the given account to
			// RevenueIncoming with type TIPS; the cashier is both the acting cashier and the
			// counteragent.
			NullableIsHiddenOnCashRegister = true;
			DonationType = donationType;
			EventCode = Code;
		}
	}
}
