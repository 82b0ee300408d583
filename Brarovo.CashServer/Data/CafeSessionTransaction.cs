/*
 * Defines the base for session-bound accounting transactions that add a cause event, a cashier and
 * authorization data to a row in "FrontDataTransaction". Cashier and Auth are held as objects.
 * Their column properties convert them on each read and write: the cashier by id lookup through
 * the server entities, the auth data as XML text. The full constructor builds the from and to
 * accounting parts and fills the session fields. WriteFields copies these values onto a server
 * event after the base class has written its own.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    [Table("FrontDataTransaction")]
    public abstract class CafeSessionTransaction : AccountingTransaction, ICafeSessionTransaction
    {
        /// <summary>
        /// The second attribute applies only to SQLite, where the Guid is stored as TEXT with
        /// case-insensitive collation.
        /// </summary>
        [Column("cst_cause_event_id")]
        [Column("cst_cause_event_id", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? CauseEventId { get; set; }

        [Column("cst_cashier")]
        [Column("cst_cashier", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? CashierId
        {
            get { return Cashier?.Id; }
            // Assigning an id resolves the user with TryGet and keeps what it returns, so the
            // getter reads back Cashier?.Id rather than the value that was assigned.
            set { Cashier = value.HasValue ? ServiceFactory.Instance.ServerEntities.TryGet<User>(value.Value) : null; }
        }

        public IUser Cashier { get; private set; }

        [Column("cs_tran_auth", DbType = "nvarchar(4000)")]
        public string AuthData
        {
            // The XML is rebuilt on every read, so the column always reflects the current Auth
            // object.
            get { return Auth == null ? null : Serializer.GetXmlText(Auth); }
            set { Auth = value == null ? null : Serializer.Deserialize<AuthData>(value, true); }
        }

        public IAuthData Auth { get; set; }

        protected CafeSessionTransaction()
        {
        }

        protected CafeSessionTransaction(DateTime date, TransactionType type, IAccount accountFrom, IAccount accountTo,
                                         decimal sum, IUser counteragentFrom, IUser counteragentTo, IUser cashier,
                                         Guid? sessionId, int? sessionNum, IAuthData auth, Guid? causeEventId, ICashDrawer cashDrawer)
            : base(date, type, new AccountingTransactionPart(accountFrom, counteragentFrom), new AccountingTransactionPart(accountTo, counteragentTo), sum)
        {
            Cashier = cashier;
            Auth = auth;
            CauseEventId = causeEventId;
            SessionId = sessionId;
            // The session number is stored as text, and a null number leaves Num null.
            Num = sessionNum?.ToString();
            CashDrawerId = cashDrawer?.Id;
        }

        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);
            var dstCast = destination as Brarovo.Data.CafeSessionTransaction;
            // A destination of any other type receives only the base fields.
            if (dstCast == null)
                return;
            dstCast.CauseEventId = CauseEventId;
            // The interface values are cast to the concrete User and AuthData classes before they
            // are converted to the server data types.
            dstCast.Cashier = ((User)Cashier).NullSafeConvertTo<Brarovo.Data.User>();
            dstCast.Auth = ((AuthData)Auth).NullSafeConvertTo<Brarovo.Data.AuthData>();
        }
    }
}
