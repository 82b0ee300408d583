/*
 * Defines the stored record of a cafe session being closed and converts it into the shared
 * Brarovo.Data.CloseSessionEvent model. The column attributes map each property twice, once by
 * default and once for the SQLite configuration, so one class serves both stores. The constructor
 * fills only the date, user and session id, and the totals and cash-register fields are set
 * afterwards through the properties. The explicit ConvertTo creates an empty target and passes it
 * to WriteFields, which copies the fields and also reads the terminal and current group from
 * ServiceFactory.Instance at the moment of conversion.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Событие закрытия кафе-сессии.
	/// </summary>
	[Table(Name = "CloseSessionEvents")]
	[GenerateAdoNetHelpers]
	public sealed class CloseSessionEvent : BrarovoEvent, IRmsCompatible<Brarovo.Data.CloseSessionEvent>, ICloseSessionEvent
	{
		/// <summary>
		/// Id события
		/// </summary>
		[Column(Name = "id", CanBeNull = false, DbType = "uniqueidentifier", IsPrimaryKey = true)]
		[Column(Name = "id", CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite", IsPrimaryKey = true)]
		public new Guid Id
		{
			// Hides the base Id only to attach column attributes, and both accessors forward to
			// the base value, so the two names always refer to the same identifier; under SQLite
			// the GUID is stored as TEXT with COLLATE NOCASE, so differently cased text compares
			// equal.
			get { return base.Id; }
			set { base.Id = value; }
		}

		/// <summary>
		/// Дата события закрытия кафе-сессии
		/// </summary>
		[Column]
		public DateTime Date { get; set; }

		/// <summary>
		/// Nullable in both configurations; the user is written as a GUID column through the IUser
		/// member mapper.
		/// </summary>
		[Column(CanBeNull = true, DbType = "uniqueidentifier")]
		[Column(CanBeNull = true, DbType = "TEXT", Configuration = "SQLite", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
		[MemberMapper(typeof(IUser))]
		public IUser User { get; set; }

		// Нет поля терминала

		[Column(CanBeNull = false)]
		[Column(CanBeNull = false, DbType = "TEXT", Configuration = "SQLite", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
		public Guid SessionId
		{
			get;
			set;
		}

		[Column]
		public int SessionNumber
		{
			get;
			set;
		}

		[Column]
		public int? FiscalNumber
		{
			get;
			set;
		}

		[Column]
		public int CashRegNumber
		{
			get;
			set;
		}

		[Column(DbType = "nvarchar(4000)")]
		public string CashRegSerial
		{
			get;
			set;
		}

		[Column]
		public DateTime OpenDate
		{
			get;
			set;
		}

		[Column(CanBeNull = true)]
		public DateTime? CloseDate
		{
			get;
			set;
		}

		/// <summary>
		/// Unlike User, these mapped user columns do not state CanBeNull.
		/// </summary>
		[Column(DbType = "uniqueidentifier")]
		[Column(DbType = "TEXT", Configuration = "SQLite", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
		[MemberMapper(typeof(IUser))]
		public IUser Manager
		{
			get;
			set;
		}

		[Column(DbType = "uniqueidentifier")]
		[Column(DbType = "TEXT", Configuration = "SQLite", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE")]
		[MemberMapper(typeof(IUser))]
		public IUser ResponsibleUser
		{
			get;
			set;
		}

		/// <summary>
		/// Money columns keep four fractional digits in both configurations; SQLite's numeric(15,4)
		/// leaves 11 integer digits, against 25 under SqlCe.
		/// </summary>
		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal SessionStartCash
		{
			get;
			set;
		}

		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal PayOrders
		{
			get;
			set;
		}

		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal SumWriteoffOrders
		{
			get;
			set;
		}

		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal SalesCash
		{
			get;
			set;
		}

		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal SalesCredit
		{
			get;
			set;
		}

		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal SalesCard
		{
			get;
			set;
		}

		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal PayIn
		{
			get;
			set;
		}

		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal PayOut
		{
			get;
			set;
		}

		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal PayIncome
		{
			get;
			set;
		}

		/// <summary>
		/// CashRemain, CloseDate and FiscalNumber are nullable and are passed on unchanged, null
		/// included.
		/// </summary>
		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal? CashRemain
		{
			get;
			set;
		}

		[Column(DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal CashDiff
		{
			get;
			set;
		}

		/// <summary>
		/// Carries no Column attribute, unlike the stored members around it; it is only copied into
		/// the converted event.
		/// </summary>
		public IPointOfSale PointOfSale { get; set; }

		[Column(DbType = "nvarchar(4000)")]
		public string TaxpayerIdNumber { get; set; }

		/// <summary>
		/// Создает новый экземпляр класса <see cref="CloseSessionEvent"/>
		/// </summary>
		public CloseSessionEvent()
		{
		}

		/// <summary>
		/// Создает новый экземпляр класса <see cref="CloseSessionEvent"/>
		/// </summary>
		/// <param name="date">Дата события закрытия кафе-сессии</param>
		/// <param name="user">Пользователь, провидший операцию</param>
		/// <param name="session">Кафе-сессия</param>
		/// <exception cref="ArgumentNullException">
		///		Если <paramref name="user"/> равен <c>null</c>
		///	</exception>
		/// <exception cref="ArgumentNullException">
		///		Если <paramref name="session"/> равен <c>null</c>
		///	</exception>
		public CloseSessionEvent(DateTime date, IUser user, ICafeSession session)
		{
			// Both checks run before any assignment, so a null argument leaves the new instance
			// untouched; every other field keeps its default (zero, null or DateTime.MinValue)
			// until set by the caller.
			if (user == null)
				throw new ArgumentNullException("user");
			if (session == null)
				throw new ArgumentNullException("session");

			Date = date;
			User = user;
			SessionId = session.Id;
		}

		protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
		{
			// Base fields are written first so the assignments below take precedence for any
			// member both levels set.
			base.WriteFields(destination);

			// Throws InvalidCastException if the destination is some other BrarovoEvent subtype;
			// ConvertTo always passes the right type.
			var converted = (Brarovo.Data.CloseSessionEvent)destination;

			converted.Date = Date;
			converted.EventType = UserActionEventType.SESSION_CLOSE;
			// Casting a null IUser to User gives null rather than throwing; a non-null value of
			// another IUser type would throw here, and the same holds for Manager, ResponsibleUser
			// and PointOfSale below.
			converted.User = ((User)User).NullSafeConvertTo<Brarovo.Data.User>();
			// Taken from the local devices at conversion time, not stored with the event; with no
			// local terminal the null-conditional leaves Terminal null.
			converted.Terminal = ServiceFactory.Instance.LocalDevices.LocalTerminal?.ConvertTo();
			// The group is the configured current one when ConvertTo runs, so converting the same
			// stored row under another configuration gives a different group.
			converted.Session = new Brarovo.Data.CafeSessionProperties(((Group)ServiceFactory.Instance.Config.Group.Current).ConvertTo(), SessionId)
			{
				Number = SessionNumber
			};

			converted.CashDiff = CashDiff;
			converted.CashRegNumber = CashRegNumber;
			converted.CashRegSerial = CashRegSerial;
			converted.CashRemain = CashRemain;
			converted.CloseDate = CloseDate;
			// Department is always cleared, since this record holds no department.
			converted.Department = null;
			converted.FiscalNumber = FiscalNumber;
			converted.Manager = ((User)Manager).NullSafeConvertTo<Brarovo.Data.User>();
			converted.OpenDate = OpenDate;
			converted.PayIn = PayIn;
			converted.PayIncome = PayIncome;
			converted.PayOrders = PayOrders;
			converted.PayOut = PayOut;
			converted.ResponsibleUser = ((User)ResponsibleUser).NullSafeConvertTo<Brarovo.Data.User>();
			converted.SalesCard = SalesCard;
			converted.SalesCash = SalesCash;
			converted.SalesCredit = SalesCredit;
			// SessionNumber reaches the target twice, here and as Session.Number above.
			converted.SessionNumber = SessionNumber;
			converted.SessionStartCash = SessionStartCash;
			// Status is always reported as accepted, whatever the stored totals or CashDiff are.
			converted.SessionStatus = ClosedSessionStatus.ACCEPTED;
			converted.SumWriteoffOrders = SumWriteoffOrders;
			converted.PointOfSale = ((PointOfSale)PointOfSale).NullSafeConvertTo<Brarovo.Data.PointOfSale>();
			converted.TaxpayerIdNumber = TaxpayerIdNumber;
		}

		/// <summary>
		/// Each call builds a new target, so repeated conversions never share an instance.
		/// </summary>
		Brarovo.Data.CloseSessionEvent IRmsCompatible<Brarovo.Data.CloseSessionEvent>.ConvertTo()
		{
			var result = new Brarovo.Data.CloseSessionEvent();
			WriteFields(result);
			return result;
		}

		/// <inheritdoc />
		public override string ToString()
		{
			// For example, session number 5 opened at a given moment prints as
			// CloseSessionEvent(sessionId=…, sessionNum=5, openDate=…), using the current
			// culture's date format.
			return $"{nameof(CloseSessionEvent)}(sessionId={SessionId}, sessionNum={SessionNumber}, openDate={OpenDate})";
		}
	}
}
