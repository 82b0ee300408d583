using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data {
	/// <summary>
	/// Reads and saves session transactions in the Front database; sums are per session and, where
	/// given, per cash drawer.
	/// </summary>
	public interface ILocalTransactionManagerBase {
		/// <summary>
		/// Получить список транзакций по идентификатору сессии
		/// </summary>
		List<T> GetTransactionsBySessionId<T>(Guid sessionId) where T : IFrontDataTransaction;

		/// <summary>
		/// Payment transactions only, filtered by the session they belong to.
		/// </summary>
		List<T> GetPaymentTransactionsBySessionId<T>(Guid sessionId) where T : IOrderPaymentTransaction;

		/// <summary>
		/// Payment transactions of one order across sessions.
		/// </summary>
		List<IOrderPaymentTransaction> GetPaymentTransactions(Guid orderId);

		/// <summary>
		/// Получить сумму изъятий при закрытии сессии
		/// </summary>
		decimal GetPayOutOnCloseSessionTransactionSum(Guid sessionId);

		/// <summary>
		/// Получить список транзицакций по условию в котором происходит выборка необходимых данных
		/// </summary>
		List<T> GetTransactions<T>(Expression<Func<T, bool>> condition) where T : IFrontDataTransaction;

		/// <summary>
		/// Сохранить список транзакций
		/// </summary>
		void SaveTransactions(IEnumerable<IFrontDataTransaction> transactions);

		/// <summary>
		/// Saves a single transaction; SaveTransactions handles batches.
		/// </summary>
		void SaveTransaction(IFrontDataTransaction transaction);

		decimal GetCashTransactionSum(Guid sessionId);

		/// <summary>
		/// A null cashDrawerId is not filtered by drawer in the one-argument overload's sense;
		/// check the implementation before relying on either.
		/// </summary>
		decimal GetCashTransactionSum(Guid sessionId, Guid? cashDrawerId);

		decimal GetTotalIncomeTransactionSum(Guid sessionId);

		/// <summary>
		/// Keyed by Guid, each pair holds the cash sum and the non-cash sum.
		/// </summary>
		IDictionary<Guid, Pair<decimal, decimal>> GetTransactionCashAndNonCashSum(Guid sessionId, Guid? cashDrawerId);
		
		/// <summary>
		/// Event codes treated as order prepayments and donations when selecting transactions.
		/// </summary>
		List<string> GetIOrderPrepayAndDonationEventCodes { get; }
	}
}
