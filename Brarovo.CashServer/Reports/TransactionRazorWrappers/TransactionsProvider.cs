/*
 * Builds the transaction collections that report templates read. Each method queries the local
 * transaction manager resolved from the DI container and wraps each matching entity, passing the
 * shared WrapContext to order payment wrappers. Session and order-close arguments are cast to
 * their concrete CashServer wrapper types to obtain ids, so other implementations of those
 * interfaces fail with InvalidCastException. Each result ends in a LINQ Select, so the wrappers
 * are created only as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using Brarovo.CashServer.Reports.CashServerEntityRazorWrappers;
using ICafeSession = IxteMex.PrintTemplates.Reports.TemplateModels.ICafeSession;
using CafeSession = Brarovo.CashServer.Reports.CashServerEntityRazorWrappers.CafeSession;
using PayInOutTransaction = Brarovo.CashServer.Data.Entities.PayInOutTransaction;

namespace Brarovo.CashServer.Reports.TransactionRazorWrappers {
	internal sealed class TransactionsProvider : ITransactionsProvider {

		/// <summary>
		/// This is resolved from the container on every access and is not stored in a field.
		/// </summary>
		private static ILocalTransactionManager TransactionManager {
			get { return DiHelper.Container.Resolve<ILocalTransactionManager>(); }
		}

		private readonly WrapContext context;

		internal TransactionsProvider(WrapContext context) {
			if (context == null) {
				throw new ArgumentNullException(nameof(context));
			}

			this.context = context;
		}

		/// <summary>
		/// Returns order payments from all sessions: only transactions tied to an order and without
		/// a donation type.
		/// </summary>
		public IEnumerable<IOrderPaymentTransaction> GetOrderPaymentTransactions() {
			return TransactionManager.
				GetTransactions<Data.OrderPaymentTransaction>(
					transaction => transaction.TransactionOrderId.HasValue && !transaction.DonationTypeId.HasValue).
				Select(transaction => OrderPaymentTransaction.Create(context, transaction));
		}

		public IEnumerable<IOrderPaymentTransaction> GetOrderPaymentTransactionsBySession(ICafeSession session) {
			if(session == null) {
				throw new ArgumentNullException(nameof(session));
			}
			// The cast fails for any ICafeSession that is not the CashServerEntityRazorWrappers
			// CafeSession.
			var sessionId = ((CafeSession)session).Id;
			return TransactionManager.
				GetTransactionsBySessionId<Data.OrderPaymentTransaction>(
					sessionId, transaction => transaction.TransactionOrderId.HasValue && !transaction.DonationTypeId.HasValue).
				Select(transaction => OrderPaymentTransaction.Create(context, transaction));
		}

		public IEnumerable<IOrderPaymentTransaction> GetOrderDonationTransactionsBySession(ICafeSession session) {
			if(session == null) {
				throw new ArgumentNullException(nameof(session));
			}
			var sessionId = ((CafeSession)session).Id;
			// This uses the same filter as GetOrderPaymentTransactionsBySession except that
			// DonationTypeId must be set, so the two methods split a session's order transactions
			// into disjoint sets.
			return TransactionManager.GetTransactionsBySessionId<Data.OrderPaymentTransaction>(
					sessionId, transaction => transaction.TransactionOrderId.HasValue && transaction.DonationTypeId.HasValue).
				Select(transaction => OrderPaymentTransaction.Create(context, transaction));
		}

		public IEnumerable<IPayInOutFiscalTransaction> GetPayInOutFiscalTransactionsBySession(ICafeSession session) {
			if(session == null) {
				throw new ArgumentNullException(nameof(session));
			}
			var sessionId = ((CafeSession)session).Id;
			// Only transactions whose NullableIsFiscal value is true are kept, and the Where
			// re-checks ValidTransactionTypes so other types are skipped rather than thrown on by
			// the constructor.
			return TransactionManager.GetTransactionsBySessionId<PayInOutTransaction>(
					sessionId, transaction => transaction.NullableIsFiscal.Value).
				Where(transaction => transaction.Type.In(PayInOutFiscalTransaction.ValidTransactionTypes)).
				Select(transaction => new PayInOutFiscalTransaction(transaction));
		}

		public IEnumerable<IOrderPaymentTransaction> GetOrderPaymentTransactionsByOrderCloseInfo(IOrderCloseInfo orderCloseInfo) {
			if(orderCloseInfo == null) {
				throw new ArgumentNullException(nameof(orderCloseInfo));
			}
			// The concrete OrderCloseInfo is unwrapped to reach its Order, whose id then drives
			// the query.
			var order = ((CashServerEntityRazorWrappers.Order.OrderCloseInfo)orderCloseInfo).Order;
			return GetOrderPaymentTransactionsByOrder(order);
		}

		private IEnumerable<IOrderPaymentTransaction> GetOrderPaymentTransactionsByOrder(IOrder order) {
			if(order == null) {
				throw new ArgumentNullException(nameof(order));
			}
			var orderId = ((CashServerEntityRazorWrappers.Order)order).Id;

			// TransactionOrderId is nullable, so transactions without an order never equal
			// orderId; donations are excluded as in GetOrderPaymentTransactions.
			return TransactionManager.
				GetTransactions<Data.OrderPaymentTransaction>(
					transaction => orderId == transaction.TransactionOrderId && !transaction.DonationTypeId.HasValue).
				Select(transaction => OrderPaymentTransaction.Create(context, transaction));
		}
	}
}
