/*
 * Keeps front-end transactions in a local event storage and answers queries on them: saving,
 * reading by condition, session or order, deleting a session's rows, backing up, and computing
 * session money totals. Init must run before the storage is used, and most reads and writes check
 * this through CheckInited; calling Init again disposes the old storage first. Reads drop any id
 * recorded through AddInvalidTransaction. Session totals run as compiled LINQ queries over a
 * read-only data context, and every returned sum is rounded by NormalizeSqliteMoneySum. The
 * session-wide totals and the per-cash-drawer total share one cached query holder, which is
 * rebuilt whenever the session or the drawer mode changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using LinqToDB;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.PaymentSystem.LuckyTicket;
using Brarovo.CashServer.PaymentSystem.Weldelix;
using Brarovo.CashServer.PaymentSystem.Sbrf;
using Brarovo.CashServer.PaymentSystem.SmartSale;
using Brarovo.CashServer.PaymentSystem.Trpos;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using IxteMex.Common.Core;
using LuckyTicketCardTransaction = Brarovo.CashServer.PaymentSystem.LuckyTicket.LuckyTicketCardTransaction;
using WeldelixCardTransaction = Brarovo.CashServer.PaymentSystem.Weldelix.WeldelixCardTransaction;
using SbrfCardTransaction = Brarovo.CashServer.PaymentSystem.Sbrf.SbrfCardTransaction;
using TrposCardTransaction = Brarovo.CashServer.PaymentSystem.Trpos.TrposCardTransaction;

namespace Brarovo.CashServer.Data
{
	public sealed class LocalTransactionManager : ILocalTransactionManager
	{
		/// <summary>
		/// Created by Init and replaced on every later Init call; every storage read, write, delete
		/// and backup goes through it.
		/// </summary>
		private TransactionsStorage localTransactionsStorage;
		/// <summary>
		/// Set by Init and checked by CheckInited. Dispose releases the storage but does not clear
		/// this flag.
		/// </summary>
		private bool inited;
		/// <summary>
		/// Format for the WHERE clause passed to DeleteObjectsByCase; the session Guid is
		/// substituted into the quoted literal.
		/// </summary>
		private const string SessionIdWhereTransactions = " where [session_id]='{0}'";
		/// <summary>
		/// Holds the compiled sum queries for a single session at a time. It is either the
		/// session-wide pair (cash and total) or the single cash query for one drawer, as shown by
		/// UseCashDrawerId.
		/// </summary>
		private CachedTransactionQueries cachedTransactionQueries;
		/// <summary>
		/// Ids that reads must skip. It is also used as the lock object, because
		/// AddInvalidTransaction and GetTransactions can touch it from different threads.
		/// </summary>
		private readonly HashSet<Guid> invalidTransactionIds = new HashSet<Guid>();

		/// <summary>
		/// Event codes of prepayment and donation transactions. The payment queries exclude these
		/// codes so that only ordinary order payments remain.
		/// </summary>
		internal static List<string> IOrderPrepayAndDonationEventCodes = new List<string>
		{
			"COPPT",
			"CODT",
			"NOPPT",
			"NODT",
			"VouchPPT",
			"CredPPT"
		};

		/// <summary>
		/// Resolved from the container on each access rather than kept in a field.
		/// </summary>
		private static IEventsManager EventsManager
		{
			get { return DiHelper.Container.Resolve<IEventsManager>(); }
		}

		private void CheckInited()
		{
			if (!inited)
			{
				throw new BrarovoException("Transaction manager not initialized.");
			}
		}

		/// <summary>
		/// A repeated call disposes the current storage before opening a new one at the events root
		/// path. verifyDatabase is passed on to the storage constructor.
		/// </summary>
		public void Init(bool verifyDatabase)
		{
			if (inited)
			{
				Dispose();
			}

			localTransactionsStorage = new TransactionsStorage(HomePathHelper.EventsStorageRootPath, verifyDatabase);
			inited = true;
		}

		public void SaveTransactions(IEnumerable<IFrontDataTransaction> transactions)
		{
			CheckInited();
			// The cast throws InvalidCastException for any item that is not a
			// FrontDataTransaction. With LINQ's deferred execution, this can happen partway
			// through the save.
			localTransactionsStorage.SaveEvents(transactions.Cast<FrontDataTransaction>());
		}

		public List<T> GetTransactions<T>( Expression<Func<T, bool>> condition ) where T : IFrontDataTransaction
		{
			CheckInited();
			// The condition is handed to the storage as an expression, so filtering happens there.
			// Removing invalid ids is done afterwards, in memory.
			var transactions = localTransactionsStorage.SelectEventsList(condition);
			// Transactions on the invalid list stay stored but are no longer read: the ones that
			// replace them are written under new ids.
			lock( invalidTransactionIds )
			{
				transactions.RemoveAll( transaction => invalidTransactionIds.Contains( transaction.Id ) );
			}
			return transactions;
		}

		public List<string> GetIOrderPrepayAndDonationEventCodes
		{
			get { return IOrderPrepayAndDonationEventCodes; }
		}

		/// <summary>
		/// Rounds half away from zero to the display precision. For example, at a precision of 2,
		/// 10.005 becomes 10.01 and -10.005 becomes -10.01.
		/// </summary>
		internal static decimal NormalizeSqliteMoneySum( decimal sum )
		{
			// иначе сравнение итоговых сумм с печатными формами не проходит
			return Math.Round( sum, CurrencyServerConstants.MAX_DISPLAY_PRECISION.Precision, MidpointRounding.AwayFromZero );
		}

		public decimal GetCashTransactionSum( Guid sessionId )
		{
			return GetTransactionSum( sessionId, true );
		}

		public decimal GetCashTransactionSum( Guid sessionId, Guid? cashDrawerId )
		{
			return GetTransactionSum( sessionId, cashDrawerId );
		}

		/// <summary>
		/// Despite the caller-facing name, this returns the result of the NonCash slot. That query
		/// sums the total event code list, which includes the cash codes.
		/// </summary>
		public decimal GetTotalIncomeTransactionSum( Guid sessionId )
		{
			return GetTransactionSum( sessionId, false );
		}

		public IDictionary<Guid, Pair<decimal, decimal>> GetTransactionCashAndNonCashSum( Guid sessionId, Guid? cashDrawerId )
		{
			return GetTransactionCashAndNonCashSumByUserIds( sessionId, cashDrawerId );
		}

		/// <summary>
		/// isOnlyCash selects between the cash query and the total-income query. Both are compiled
		/// together and cached for the session.
		/// </summary>
		private decimal GetTransactionSum( Guid sessionId, bool isOnlyCash )
		{
			CheckInited();
			// The prepay, postpay and consideration payment methods are looked up on every call,
			// and each is null if no such method exists. A null id disables its exclusion filter
			// in the total query.
			var prepaymentMethodId = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IPaymentMethod>(t => t.IsPrepay).FirstOrDefault()?.Id;
			var creditMethodId = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IPaymentMethod>(t => t.IsPostpay).FirstOrDefault()?.Id;
			var considerationMethodId = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IPaymentMethod>(t => t.IsConsideration).FirstOrDefault()?.Id;
			// When this regional feature is allowed, CashOrderTransaction rows count even when
			// they are not fiscal. Otherwise, only fiscal rows count.
			var isRegionalLicense = ServiceFactory.Instance.License.IsRegionalFeatureAllowed( RegionalFeatureId.USE_NONFISCAL_CASH_DURING_CASH_RECONCILIATION );
			// The cache is rebuilt on the first call, for a different session, or when it holds
			// the per-drawer variant. That variant has no NonCash query, so it cannot serve this
			// path. The cache key covers the session only, not the license flag or the payment
			// method ids.
			if( cachedTransactionQueries == null || cachedTransactionQueries.SessionId != sessionId || cachedTransactionQueries.UseCashDrawerId )
			{
				var validEventCodesCash = new List<string>
					{
						"COT",
						"COPPT",
						"CODT",
						"PIOT"
					};
				var validEventCodesTotal = new List<string>
					{
						"COT",
						"COPPT",
						"CODT",
						"CardOT",
						"NOPPT",
						"NODT",
						"VouchOT",
						"VouchPPT",
						"CredOT",
						"CredPPT"
					};
				Func<TransactionsDataContext, decimal> calculateSumOfAllCashTransactions;
				// Both branches differ only in the fiscal test. Rows hidden on the cash register
				// are excluded whenever the hidden flag is set to true.
				if( !isRegionalLicense )
				{
					calculateSumOfAllCashTransactions = CompiledQuery.Compile<TransactionsDataContext, decimal>( dc =>
						(from t in dc.Entities.Where( e => validEventCodesCash.Contains( e.EventCode ) ).Cast<AccountingTransaction>()
						 where t.SessionId == sessionId && t.NullableIsFiscal.Value && !( t.NullableIsHiddenOnCashRegister.HasValue && t.NullableIsHiddenOnCashRegister.Value )
						 select t.Sum ).Sum() );
				}
				else
				{
					calculateSumOfAllCashTransactions = CompiledQuery.Compile<TransactionsDataContext, decimal>( dc =>
						(from t in dc.Entities.Where( e => validEventCodesCash.Contains( e.EventCode ) ).Cast<AccountingTransaction>()
						 where t.SessionId == sessionId && ( t is CashOrderTransaction || t.NullableIsFiscal.Value ) && !( t.NullableIsHiddenOnCashRegister.HasValue && t.NullableIsHiddenOnCashRegister.Value )
						 select t.Sum ).Sum() );
				}
				Func<TransactionsDataContext, decimal> calculateSumOfAllOtherTransactions;
				if( !isRegionalLicense )
				{
					// The total query sums payments under the total codes, minus those made with
					// the prepay, credit or consideration method. For example, a 100 cash payment
					// plus a 50 credit payment gives 100.
					calculateSumOfAllOtherTransactions = CompiledQuery.Compile<TransactionsDataContext, decimal>( dc =>
						(from t in dc.Entities.Where( e => validEventCodesTotal.Contains( e.EventCode ) ).Cast<OrderPaymentTransaction>()
						 where t.SessionId == sessionId &&
							 ( prepaymentMethodId == null || t.PaymentMethodId != prepaymentMethodId ) &&
							 ( creditMethodId == null || t.PaymentMethodId != creditMethodId ) &&
							 ( considerationMethodId == null || t.PaymentMethodId != considerationMethodId ) &&
							 t.NullableIsFiscal.Value && !( t.NullableIsHiddenOnCashRegister.HasValue && t.NullableIsHiddenOnCashRegister.Value )
						 select t.Sum ).Sum() );
				}
				else
				{
					calculateSumOfAllOtherTransactions = CompiledQuery.Compile<TransactionsDataContext, decimal>( dc =>
						(from t in dc.Entities.Where( e => validEventCodesTotal.Contains( e.EventCode ) ).Cast<OrderPaymentTransaction>()
						 where t.SessionId == sessionId &&
							 ( prepaymentMethodId == null || t.PaymentMethodId != prepaymentMethodId ) &&
							 ( creditMethodId == null || t.PaymentMethodId != creditMethodId ) &&
							 ( considerationMethodId == null || t.PaymentMethodId != considerationMethodId ) &&
							 ( t is CashOrderTransaction || t.NullableIsFiscal.Value ) && !( t.NullableIsHiddenOnCashRegister.HasValue && t.NullableIsHiddenOnCashRegister.Value )
						 select t.Sum ).Sum() );
				}

				// Uses the session-wide constructor, which leaves UseCashDrawerId false. That way,
				// a later per-drawer call will rebuild the cache.
				cachedTransactionQueries = new CachedTransactionQueries( calculateSumOfAllCashTransactions, calculateSumOfAllOtherTransactions, sessionId );
			}
			using( var dc = localTransactionsStorage.GetDataContext( AccessMode.ReadOnly ) )
			{
				return NormalizeSqliteMoneySum( isOnlyCash ? cachedTransactionQueries.Cash( dc ) : cachedTransactionQueries.NonCash( dc ) );
			}
		}

		/// <summary>
		/// Sums fiscal cash transactions of one session that belong to a single drawer. A null
		/// cashDrawerId matches only rows with no drawer, not every drawer.
		/// </summary>
		private decimal GetTransactionSum( Guid sessionId, Guid? cashDrawerId )
		{
			CheckInited();
			// The cached query is reused only if it was built in drawer mode for the same session
			// and drawer. Any other call replaces it, which also evicts the session-wide pair.
			if( cachedTransactionQueries == null ||
				cachedTransactionQueries.SessionId != sessionId ||
				!cachedTransactionQueries.UseCashDrawerId ||
				cachedTransactionQueries.CashDrawerId != cashDrawerId )
			{
				var validEventCodesCash = new List<string>
					{
						"COT",
						"COPPT",
						"CODT",
						"PIOT"
					};

				Func<TransactionsDataContext, decimal> calculateSumOfAllCashTransactions = CompiledQuery.Compile<TransactionsDataContext, decimal>(
					dc =>
					(from t in dc.Entities.Where( e => validEventCodesCash.Contains( e.EventCode ) ).Cast<AccountingTransaction>()
					 where t.SessionId == sessionId && ( cashDrawerId.HasValue ? t.CashDrawerId == cashDrawerId : t.CashDrawerId == null ) && t.NullableIsFiscal.Value && !( t.NullableIsHiddenOnCashRegister.HasValue && t.NullableIsHiddenOnCashRegister.Value )
					 select t.Sum ).Sum() );
				// This constructor leaves NonCash null. The bool overload checks UseCashDrawerId
				// to avoid calling it.
				cachedTransactionQueries = new CachedTransactionQueries( calculateSumOfAllCashTransactions, sessionId, cashDrawerId);
			}
			using( var dc = localTransactionsStorage.GetDataContext( AccessMode.ReadOnly ) )
			{
				return NormalizeSqliteMoneySum( cachedTransactionQueries.Cash( dc ) );
			}
		}

		/// <summary>
		/// Returns, per cashier id, a pair of (cash sum, non-cash sum) for one session and drawer.
		/// These queries are compiled on every call and never cached.
		/// </summary>
		private IDictionary<Guid, Pair<decimal, decimal>> GetTransactionCashAndNonCashSumByUserIds( Guid sessionId, Guid? cashDrawerId )
		{
			CheckInited();
			var validEventCodesCash = new List<string>
				{
					"COT",
					"COPPT",
					"CODT",
					"PIOT"
				};

			Func<TransactionsDataContext, IEnumerable<CafeSessionTransaction>> loadCashTransactions = CompiledQuery.Compile<TransactionsDataContext, IEnumerable<CafeSessionTransaction>>( dc =>
				from t in dc.Entities.Where( e => validEventCodesCash.Contains( e.EventCode ) ).Cast<CafeSessionTransaction>()
				where t.SessionId == sessionId && ( cashDrawerId.HasValue ? t.CashDrawerId == cashDrawerId : t.CashDrawerId == null ) && t.NullableIsFiscal.Value && !( t.NullableIsHiddenOnCashRegister.HasValue && t.NullableIsHiddenOnCashRegister.Value ) && t.CashierId.HasValue
				select t );

			var validEventCodesNonCash = new List<string>
				{
					"CardOT",
					"NOPPT",
					"NODT",
					"VouchOT",
					"VouchPPT",
					"CredOT",
					"CredPPT"
				};

			Func<TransactionsDataContext, IEnumerable<OrderPaymentTransaction>> loadNonCashTransactions = CompiledQuery.Compile<TransactionsDataContext, IEnumerable<OrderPaymentTransaction>>(
				dc =>
				from t in dc.Entities.Where( e => validEventCodesNonCash.Contains( e.EventCode ) ).Cast<OrderPaymentTransaction>()
				where t.SessionId == sessionId && ( cashDrawerId.HasValue ? t.CashDrawerId == cashDrawerId : t.CashDrawerId == null ) && t.NullableIsFiscal.Value && !( t.NullableIsHiddenOnCashRegister.HasValue && t.NullableIsHiddenOnCashRegister.Value ) && t.CashierId.HasValue
				select t );

			using( var dc = localTransactionsStorage.GetDataContext( AccessMode.ReadOnly ) )
			{
				// Grouping and summing happen in memory over the loaded rows. The resulting sums
				// are not passed through NormalizeSqliteMoneySum.
				IEnumerable<Pair<Guid, decimal>> cashSums = loadCashTransactions( dc )
					.GroupBy( t => t.CashierId )
					.Select( t => new Pair<Guid, decimal>( t.Key.Value, t.Sum( i => i.Sum ) ) );

				IEnumerable<Pair<Guid, decimal>> nonCashSums = loadNonCashTransactions( dc )
					.GroupBy( t => t.CashierId )
					.Select( t => new Pair<Guid, decimal>( t.Key.Value, t.Sum( i => i.Sum ) ) );

				// Each cashier starts with its cash sum and a zero non-cash sum. Cashiers with
				// only non-cash rows are added below with zero cash. For example, cashier A with
				// 100 cash and 40 card yields (100, 40), while cashier B with only 30 card yields
				// (0, 30).
				var sumsByUser = cashSums.ToDictionary( userIdWithCashSum => userIdWithCashSum.First,
					userIdWithCashSum => Tuples.Pair( userIdWithCashSum.Second, 0m ) );

				foreach( var userIdWithNonCashSum in nonCashSums )
				{
					if( sumsByUser.ContainsKey( userIdWithNonCashSum.First ) )
					{
						sumsByUser[ userIdWithNonCashSum.First ] = Tuples.Pair( sumsByUser[ userIdWithNonCashSum.First ].First, userIdWithNonCashSum.Second );
					}
					else
					{
						sumsByUser.Add( userIdWithNonCashSum.First, Tuples.Pair( 0m, userIdWithNonCashSum.Second ) );
					}
				}

				return sumsByUser;
			}
		}

		/// <summary>
		/// Sums the PIOT rows of the session whose type code is PAY_COLLECTION. An empty set
		/// contributes whatever Sum returns from the data provider before rounding.
		/// </summary>
		public decimal GetPayOutOnCloseSessionTransactionSum( Guid sessionId )
		{
			CheckInited();
			Func<TransactionsDataContext, decimal> calculateSumOfAllPayOuts = CompiledQuery.Compile<TransactionsDataContext, decimal>(
					dc =>
						(from t in dc.Entities.Where( e => e.EventCode == "PIOT" ).Cast<CafeSessionTransaction>()
						 where t.SessionId == sessionId && t.TypeCode == TransactionType.PAY_COLLECTION._Value
						 select t.Sum ).Sum() );
			using( var data = localTransactionsStorage.GetDataContext( AccessMode.ReadOnly ) )
			{
				return NormalizeSqliteMoneySum( calculateSumOfAllPayOuts( data ) );
			}
		}

		/// <summary>
		/// This does not require Init. The id only affects reads made after it is added.
		/// </summary>
		public void AddInvalidTransaction( Guid transactionId )
		{
			lock( invalidTransactionIds )
			{
				invalidTransactionIds.Add( transactionId );
			}
		}

		public void DeleteTransactionsBySessionId( Guid sessionid )
		{
			CheckInited();
			// Deletes every stored row whose session_id matches, with no filter on event code.
			localTransactionsStorage.DeleteObjectsByCase( String.Format( SessionIdWhereTransactions, sessionid ) );
		}

		/// <summary>
		/// Adds a SessionId equality test in front of the caller's condition. Both parts reuse the
		/// caller's lambda parameter, so the combined expression binds to a single entity.
		/// </summary>
		public List<T> GetTransactionsBySessionId<T>( Guid sessionId, System.Linq.Expressions.Expression<Func<T, bool>> condition )
					where T : IFrontDataTransaction
		{
			CheckInited();
			if( condition == null )
			{
				// A null condition is replaced by an always-true one, so the result is every
				// transaction of the session.
				return GetTransactionsBySessionId<T>( sessionId, t => true );
			}
			var entityParameter = condition.Parameters[ 0 ];
			// The property is found by reflection under the name "SessionId". The constant is
			// typed Guid? so that Expression.Equal type-checks against a nullable property.
			var equalityExpression = Expression.Equal( Expression.Property( entityParameter, typeof( T ).GetProperty( "SessionId" ) ), Expression.Constant( sessionId, typeof( Guid? ) ) );
			var newCondition = Expression.Lambda<Func<T, bool>>( Expression.AndAlso( equalityExpression, condition.Body ), entityParameter );
			return GetTransactions( newCondition );
		}

		public List<T> GetPaymentTransactionsBySessionId<T>( Guid sessionId ) where T : IOrderPaymentTransaction
		{
			CheckInited();

			// This excludes prepayment and donation event codes. The list is captured in the
			// expression, so the storage must be able to translate a Contains over it.
			Expression<Func<T, bool>> condition = entity => entity.SessionId == sessionId && !IOrderPrepayAndDonationEventCodes.Contains( entity.EventCode );
			return GetTransactions( condition );
		}

		public List<T> GetTransactionsBySessionId<T>( Guid sessionId ) where T : IFrontDataTransaction
		{
			return GetTransactionsBySessionId( sessionId, (Expression<Func<T, bool>>)null );
		}

		public void Dispose()
		{
			// Guarded because Dispose can run before Init ever created the storage.
			if( localTransactionsStorage != null )
			{
				localTransactionsStorage.Dispose();
			}
		}

		/// <summary>
		/// The order's event supplies the session, and the session's payment rows for that order
		/// are then narrowed to prepay transactions. If no event exists for the order id, an empty
		/// list is returned without touching the storage.
		/// </summary>
		public List<IOrderPrepayTransaction> GetPrepayTransactions( Guid orderId )
		{
			var paymentEvent = EventsManager.GetEvent( orderId );
			if( paymentEvent != null )
			{
				return GetTransactionsBySessionId<OrderPaymentTransaction>( paymentEvent.SessionId, transaction => orderId == transaction.TransactionOrderId ).OfType<IOrderPrepayTransaction>().ToList();
			}
			else
			{
				return new List<IOrderPrepayTransaction>();
			}
		}

		/// <summary>
		/// Follows the same lookup path as GetPrepayTransactions but keeps donation transactions.
		/// </summary>
		public List<IOrderDonationTransaction> GetDonationTransactions( Guid orderId )
		{
			var paymentEvent = EventsManager.GetEvent( orderId );
			if( paymentEvent != null )
			{
				return GetTransactionsBySessionId<OrderPaymentTransaction>( paymentEvent.SessionId, transaction => orderId == transaction.TransactionOrderId ).OfType<IOrderDonationTransaction>().ToList();
			}
			else
			{
				return new List<IOrderDonationTransaction>();
			}
		}

		/// <summary>
		/// Unlike the prepay and donation lookups, this searches all sessions by order id. It drops
		/// prepayment and donation codes.
		/// </summary>
		public List<IOrderPaymentTransaction> GetPaymentTransactions( Guid orderId )
		{
			return GetTransactions<OrderPaymentTransaction>( transaction => ( orderId == transaction.TransactionOrderId ) && ( !IOrderPrepayAndDonationEventCodes.Contains( transaction.EventCode ) ) ).Cast<IOrderPaymentTransaction>().ToList();
		}

		public AmountMap<TransactionType> GetPaymentByType(Guid orderId)
		{
			return OrderCloseInfo.MapTransactions( GetPaymentTransactions( orderId ) );
		}

		/// <summary>
		/// The save happens first. A card transaction of one of the listed payment systems is then
		/// converted and queued for update, and only the first matching type is queued.
		/// </summary>
		public void SaveTransaction(IFrontDataTransaction transaction)
		{
			SaveTransactions( new[] { transaction } );
			if( transaction is LuckyTicketCardTransaction luckyTicketTransaction )
			{
				ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue( luckyTicketTransaction.ConvertTo() );
			}
			else if( transaction is WeldelixCardTransaction weldelixTransaction )
			{
				ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue( weldelixTransaction.ConvertTo() );
			}
			else if( transaction is SbrfCardTransaction sbrfTransaction )
			{
				ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue( sbrfTransaction.ConvertTo() );
			}
			else if( transaction is SmartSaleCardTransaction smartSaleTransaction )
			{
				ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue( smartSaleTransaction.ConvertTo() );
			}
			else if( transaction is TrposCardTransaction trposTransaction )
			{
				ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue( trposTransaction.ConvertTo() );
			}
		}

		public void BackupDb()
		{
			// No CheckInited here, so calling this before Init dereferences a null storage.
			localTransactionsStorage.BackupDb( null );
		}

		/// <summary>
		/// Holds compiled sum queries for one session. The first constructor stores a cash query
		/// plus a total query, with UseCashDrawerId false. The second stores only a cash query
		/// bound to one drawer, with NonCash null and UseCashDrawerId true. Callers compare
		/// SessionId, UseCashDrawerId and CashDrawerId to decide whether a cached instance matches
		/// their request.
		/// </summary>
		private sealed class CachedTransactionQueries
		{
			private readonly Func<TransactionsDataContext, decimal> cash;
			private readonly Func<TransactionsDataContext, decimal> nonCash;
			private readonly Guid sessionId;
			private readonly Guid? cashDrawerId;
			private readonly bool useCashDrawerId;

			public CachedTransactionQueries( Func<TransactionsDataContext, decimal> cash, Func<TransactionsDataContext, decimal> nonCash, Guid sessionId )
			{
				if( cash == null )
				{
					throw new ArgumentNullException( "cash" );
				}
				if( nonCash == null )
				{
					throw new ArgumentNullException( "nonCash" );
				}
				this.cash = cash;
				this.nonCash = nonCash;
				this.sessionId = sessionId;
			}

			public CachedTransactionQueries( Func<TransactionsDataContext, decimal> cash, Guid sessionId, Guid? cashDrawerId )
			{
				if( cash == null )
				{
					throw new ArgumentNullException( "cash" );
				}
				this.cash = cash;
				this.nonCash = null;
				this.sessionId = sessionId;
				this.cashDrawerId = cashDrawerId;
				this.useCashDrawerId = true;
			}

			public Func<TransactionsDataContext, decimal> Cash
			{
				get { return cash; }
			}

			public Func<TransactionsDataContext, decimal> NonCash
			{
				get { return nonCash; }
			}

			public Guid SessionId
			{
				get { return sessionId; }
			}

			public Guid? CashDrawerId
			{
				get { return cashDrawerId; }
			}

			public bool UseCashDrawerId
			{
				get { return useCashDrawerId; }
			}
		}
	}
}
