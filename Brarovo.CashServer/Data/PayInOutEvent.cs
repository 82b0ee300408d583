/*
 * Maps a cash pay-in or pay-out onto the PayInOutEvents table and converts it into
 * Brarovo.Data.PayInOutEvent. The parameterized constructors chain into the fifteen-parameter one,
 * which copies the session, accounts, people and sum. The shorter variants supply a null target
 * account and the default cash flow category, or take the accounts and category from an
 * IPayInOutType. IsFiscal compares Account and AccountTo with the configured cash registers
 * account; the constructor uses it to attach the session's cash register, and WriteFields uses it
 * to decide whether to send a session block.
 */
using System;
using System.Security.Permissions;
using LinqToDB.Mapping;
using Brarovo.CashServer.Configuration;
using Brarovo.CashServer.Data.Helpers;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mapping.Conversion;
using Brarovo.Framework.Data.Mapping.LinqToDB;
using XmlMember = Brarovo.Framework.Common.XmlSerialization.XmlMemberAttribute;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data
{
	[Table(Name = "PayInOutEvents")]
	[GenerateAdoNetHelpers]
	public sealed class PayInOutEvent : BrarovoEvent, IRmsCompatible<Brarovo.Data.PayInOutEvent>, IPayInOutEvent
	{
		/// <summary>
		/// Идентификатор внесения/изъятия
		/// </summary>
		[Column(CanBeNull = false, DbType = "uniqueidentifier", IsPrimaryKey = true)]
		[Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", IsPrimaryKey = true, Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		public new Guid Id
		{
			get { return base.Id; }
			set { base.Id = value; }
		}

		/// <summary>
		/// Дата внесения/изъятия
		/// </summary>
		[Column]
		public DateTime Date { get; set; }

		/// <summary>
		/// Тип операции
		/// </summary>
		[Column(DbType = "nvarchar(50)")]
		[MemberMapper(typeof(UserActionEventType))]
		public UserActionEventType EventType { get; set; }

		/// <summary>
		/// Идентификатор смены
		/// </summary>
		[Column(CanBeNull = true)]
		[Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		public Guid? SessionId { get; set; }

		/// <summary>
		/// Номер смены
		/// </summary>
		[Column(CanBeNull = true)]
		public int? SessionNum { get; set; }

		/// <summary>
		/// Auth is persisted as XML text. Reading a row deserializes it as the concrete AuthData
		/// class, and a null column gives a null Auth.
		/// </summary>
		[Column(DbType = "nvarchar(4000)")]
		public string AuthData
		{
			get
			{
				return Auth == null ? null : Serializer.GetXmlText(Auth);
			}
			set
			{
				Auth = value == null ? null : Serializer.Deserialize<AuthData>(value);
			}
		}

		public IAuthData Auth { get; private set; }

		/// <summary>
		/// Комментарий
		/// </summary>
		[Column(DbType = "nvarchar(4000)")]
		public string Comment { get; set; }

		/// <summary>
		/// Кассир
		/// </summary>
		[Column(DbType = "uniqueidentifier")]
		[Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		[MemberMapper(typeof(IUser))]
		public IUser Cashier { get; set; }

		/// <summary>
		/// Откуда берутся/куда кладутся деньги
		/// </summary>
		[Column(DbType = "uniqueidentifier")]
		[Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		[MemberMapper(typeof(IAccount))]
		public IAccount Account { get; set; }

		/// <summary>
		/// Куда берутся/откуда кладутся деньги
		/// </summary>
		[Column(DbType = "uniqueidentifier")]
		[Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		[MemberMapper(typeof(IAccount))]
		public IAccount AccountTo { get; set; }

		/// <summary>
		/// Получатель внесения/изъятия
		/// </summary>
		[Column(DbType = "uniqueidentifier")]
		[Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		[MemberMapper(typeof (IUser))]
		public IUser Counteragent { get; set; }

		/// <summary>
		/// Тип операции
		/// </summary>
		[Column(DbType = "nvarchar(50)")]
		[MemberMapper(typeof(TransactionType))]
		public TransactionType Type { get; set; }
		
		/// <summary>
		/// Like the other entity columns here, the column holds an id (uniqueidentifier, or TEXT
		/// under SQLite) while the property holds the object, and MemberMapper names the type for
		/// that mapping. This property is set only by the IPayInOutType constructor.
		/// </summary>
		[Column(DbType = "uniqueidentifier")]
		[Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		[MemberMapper(typeof(IPayInOutType))]
		public IPayInOutType PayInOutType { get; set; }

		/// <summary> Получатель внесения/изъятия </summary>
		[Column(DbType = "nvarchar(4000)")]
		public string PaymentOwner { get; set; }

		/// <summary>
		/// Сумма внесения/изъятия
		/// </summary>
		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal PaymentSum { get; set; }

		/// <summary>
		/// Filled by the main constructor only for fiscal operations that have a session.
		/// </summary>
		[Column(CanBeNull = true, DbType = "uniqueidentifier")]
		[Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		[MemberMapper(typeof(ICashRegister))]
		public ICashRegister CashRegister { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier")]
		[Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		[MemberMapper(typeof(ICashDrawer))]
		public ICashDrawer ExternalCashDrawer { get; set; }

		/// <summary>
		/// Not mapped to a column; only the constructor with the isChangePayIn parameter sets it.
		/// </summary>
		private readonly bool isChangePayIn;

		public bool IsChangePayIn
		{
			get { return isChangePayIn; }
		}

		[Column(DbType = "uniqueidentifier")]
		[Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		[MemberMapper(typeof(ICashFlowCategory))]
		public ICashFlowCategory CashFlowCategory { get; set; }

		/// <summary>
		/// The short constructors pass false here.
		/// </summary>
		[Column]
		public bool IsWaiterDebt { get; set; }

		/// <summary>
		/// Only the main and IPayInOutType constructors accept an order id; the others leave it
		/// null.
		/// </summary>
		[Column(CanBeNull = true)]
		[Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		public Guid? OrderId { get; set; }

		/// <summary>
		/// Not mapped to a column; only the IPayInOutType constructor fills it, from the type's
		/// name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Leaves all properties at their defaults; it neither reads configuration nor evaluates
		/// IsFiscal.
		/// </summary>
		public PayInOutEvent()
		{
		}

		public PayInOutEvent(
			DateTime date,
			TransactionType type,
			UserActionEventType eventType,
			IAccount account,
			IAccount accountTo,
			ICashFlowCategory cashFlowCategory,
			IUser counterAgent,
			decimal sum,
			string comment,
			IUser cashier,
			IAuthData auth,
			ICafeSession session,
			ICashDrawer externalCashDrawer,
			bool isWaiterDebt,
			Guid? orderId = null)
		{
			Date = date;
			EventType = eventType;
			// A null session leaves both session id and number null, which later keeps WriteFields
			// from sending a session block.
			SessionId = session?.Id;
			SessionNum = session?.Number;
			Auth = auth;
			Type = type;
			Cashier = cashier;
			PaymentSum = sum;
			Counteragent = counterAgent;
			// With no counteragent the owner text is the literal "---"; otherwise the
			// counteragent's name is copied once here.
			PaymentOwner = counterAgent == null ? "---" : counterAgent.Name;
			Comment = RmsHelper.TrimComment(comment);
			Account = account;
			AccountTo = accountTo;
			CashFlowCategory = cashFlowCategory;
			// IsFiscal reads Account and AccountTo, so both must be assigned above; checked
			// earlier, AccountTo would still be null and every operation would count as fiscal.
			// Example: a pay-out whose Account is the cash registers account is fiscal, so with a
			// session the session's cash register is recorded.
			if (session != null && IsFiscal)
			{
				CashRegister = session.CashRegister;
			}
			ExternalCashDrawer = externalCashDrawer;
			IsWaiterDebt = isWaiterDebt;
			OrderId = orderId;
		}

		/// <summary>
		/// Short form with no target account: AccountTo becomes null, which makes IsFiscal true.
		/// The category comes from DefaultCashFlowCategory and isWaiterDebt is false.
		/// </summary>
		public PayInOutEvent(
			DateTime date,
			TransactionType type,
			UserActionEventType eventType,
			IAccount account,
			IUser counterAgent,
			decimal sum,
			string comment,
			IUser cashier,
			IAuthData auth,
			ICafeSession session,
			ICashDrawer externalCashDrawer)
			: this(date, type, eventType, account, null, DefaultCashFlowCategory, counterAgent, sum, comment, cashier, auth, session, externalCashDrawer, false)
		{
		}

		/// <summary>
		/// Takes everything account-related from the IPayInOutType: its Type, its Account, its
		/// ChiefAccount as AccountTo and its CashFlowCategory. type is dereferenced in the chained
		/// call, so it cannot be null.
		/// </summary>
		public PayInOutEvent(
			DateTime date,
			UserActionEventType eventType,
			IUser counterAgent,
			decimal sum,
			string comment,
			IUser cashier,
			IAuthData auth,
			ICafeSession session,
			IPayInOutType type,
			ICashDrawer externalCashDrawer,
			bool isWaiterDebt, 
			Guid? orderId = null)
			: this(
				date,
				type.Type,
				eventType,
				type.Account,
				type.ChiefAccount,
				type.CashFlowCategory,
				counterAgent,
				sum,
				comment,
				cashier,
				auth,
				session,
				externalCashDrawer,
				isWaiterDebt,
				orderId)
		{
			// Set only after the chained constructor returns, so neither value is available while
			// the main constructor runs.
			PayInOutType = type;
			Name = type.Name;
		}

		/// <summary>
		/// Same as the short form, but also records isChangePayIn; the readonly field can be
		/// assigned here because construction is still in progress.
		/// </summary>
		public PayInOutEvent(
			DateTime date,
			TransactionType type,
			UserActionEventType eventType,
			IAccount account,
			IUser counterAgent,
			decimal sum,
			string comment,
			IUser cashier,
			IAuthData auth,
			ICafeSession session,
			bool isChangePayIn,
			ICashDrawer externalCashDrawer)
			: this(date, type, eventType, account, counterAgent, sum, comment, cashier, auth, session, externalCashDrawer)
		{
			this.isChangePayIn = isChangePayIn;
		}

		protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
		{
			// Base fields go first; the cast then requires a Brarovo.Data.PayInOutEvent target.
			base.WriteFields(destination);
			var payInOutEvent = (Brarovo.Data.PayInOutEvent)destination;
			payInOutEvent.Date = Date;
			payInOutEvent.EventType = EventType;
			// The cashier is written twice, as User and as Cashier.
			payInOutEvent.User = ((User) Cashier).NullSafeConvertTo<Brarovo.Data.User>();
			// The terminal is the local device's terminal at conversion time, not at creation;
			// with no local terminal it is null.
			payInOutEvent.Terminal = ServiceFactory.Instance.LocalDevices.LocalTerminal?.ConvertTo();

			// A session block is sent only for fiscal operations whose session id and number were
			// both captured, and it is tied to the currently configured group.
			if (IsFiscal && SessionId != null && SessionNum != null)
			{
				payInOutEvent.Session = new Brarovo.Data.CafeSessionProperties(
					((Group)ServiceFactory.Instance.Config.Group.Current).NullSafeConvertTo<Brarovo.Data.Group>(),
					SessionId.Value)
				{
					Number = SessionNum
				};
			}

			payInOutEvent.Auth = ((AuthData)Auth).NullSafeConvertTo<Brarovo.Data.AuthData>();
			payInOutEvent.Comment = Comment;
			payInOutEvent.Cashier = ((User)Cashier).NullSafeConvertTo<Brarovo.Data.User>();
			payInOutEvent.Type = Type;
			payInOutEvent.CounterAgent = ((User)Counteragent).NullSafeConvertTo<Brarovo.Data.User>();
			payInOutEvent.PaymentOwner = PaymentOwner;
			payInOutEvent.Sum = PaymentSum;
			payInOutEvent.Account = ((Account) Account).NullSafeConvertTo<Brarovo.Data.Account>();
			payInOutEvent.AccountTo = ((Account) AccountTo).NullSafeConvertTo<Brarovo.Data.Account>();
			payInOutEvent.CashFlowCategory = ((CashFlowCategory) CashFlowCategory).NullSafeConvertTo<Brarovo.Data.CashFlowCategory>();
			payInOutEvent.CashRegister = ((CashRegister)CashRegister).NullSafeConvertTo<Brarovo.Data.CashRegister>();
			// ActualDate repeats Date.
			payInOutEvent.ActualDate = Date;
		}

		/// <summary>
		/// Explicit interface implementation: builds a fresh target and fills it through
		/// WriteFields.
		/// </summary>
		Brarovo.Data.PayInOutEvent IRmsCompatible<Brarovo.Data.PayInOutEvent>.ConvertTo()
		{
			var result = new Brarovo.Data.PayInOutEvent();
			WriteFields(result);
			return result;
		}

		public bool IsFiscal
		{
			get
			{
				// The cash registers account is read from configuration on every call.
				var cashRegistersAccount = ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount;
				// True when no target account is set, when the target is the cash registers
				// account, or when the source is. Example: Account is an expense account and
				// AccountTo is the cash registers account, so the result is true; with two
				// non-register accounts it is false.
				return
					AccountTo == null || AccountTo.Equals(cashRegistersAccount) ||
					cashRegistersAccount.Equals(Account);
			}
		}

		public bool IsFiscalPayIn
		{
			get
			{
				var cashRegistersAccount = ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount;
				// Narrower than IsFiscal: the target-side cases count only for PAYIN, while a
				// source equal to the cash registers account counts for any type. A non-PAYIN
				// operation with AccountTo null is fiscal but not a fiscal pay-in.
				return
					(Type == TransactionType.PAYIN && (AccountTo == null || AccountTo.Equals(cashRegistersAccount))) ||
					cashRegistersAccount.Equals(Account);
			}
		}

		/// <summary>
		/// Static cache shared by every instance, used only when the cafe setup has no default
		/// category.
		/// </summary>
		private static ICashFlowCategory defaultCashFlowCategory;

		private static ICashFlowCategory DefaultCashFlowCategory
		{
			get
			{
				// A configured default wins and is re-read on each call. Otherwise the category
				// with the predefined gain id is loaded once and cached, and a null result is
				// looked up again on the next call.
				if(ServiceFactory.Instance.Config.CafeSetup.Instance.DefaultCashFlowCategory != null)
				{
					return ServiceFactory.Instance.Config.CafeSetup.Instance.DefaultCashFlowCategory;
				}
				return defaultCashFlowCategory ??
				       (defaultCashFlowCategory = ServiceFactory.Instance.ServerEntities.Get<Data.CashFlowCategory>(
					       PredefinedGuids.CASHFLOW_CATEGORY_GAIN_GUID.Id));
			}
		}

		public override string ToString()
		{
			// Same layout as AccountingTransaction.ToString, with SessionNum and PaymentSum in the
			// num and sum slots.
			return string.Format("{0}(sessionId={1}, sessionNum={2}, date={3}, type={4}, sum={5})", GetType().Name, SessionId, SessionNum, Date, Type._Value, PaymentSum);
		}
	}
}
