/*
 * Defines the abstract base for card operations against a payment system, stored in
 * "FrontDataTransaction" beside the other transaction kinds. The payment system and its account
 * are held as objects and exposed as Guid columns that look the entities up through the server
 * entities on assignment. The card transaction type is persisted as its enum name. Execution,
 * acceptance and verification flags, an original transaction id, an order id and an external id
 * complete the row. WriteFields copies all of these onto a server CardTransaction.
 */
using LinqToDB.Mapping;
using Brarovo.Data;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Data
{
    [Table("FrontDataTransaction")]
    public abstract class CardTransaction : FrontDataTransaction
    {
        private IPaymentSystem paymentSystem;

        [Column]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? PaymentSystemGuid
        {
            get { return paymentSystem?.Id; }
            // This uses Get, unlike the TryGet used for the cashier. What happens on an unknown id
            // depends on Get.
            set { paymentSystem = value != null ? ServiceFactory.Instance.ServerEntities.Get<PaymentSystem.PaymentSystem>(value.Value) : null; }
        }

        public CardTransactionType Type { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string CardTransactionTypeCode
        {
            get { return Type.ToString(); }
            // Enum.Parse here is case-sensitive and throws on a null string or on a name that
            // CardTransactionType does not define.
            set { Type = (CardTransactionType)Enum.Parse(typeof(CardTransactionType), value); }
        }

        public decimal? Sum { get; private set; }

        /// <summary>
        /// Precision differs by provider: numeric(29,4) on SqlCe and numeric(15,4) on SQLite. Sum
        /// has a private setter, so outside the constructors this column property is the only way
        /// to set it.
        /// </summary>
        [Column("ct_sum", DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column("ct_sum", DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal? CardSum { get { return Sum; } set { Sum = value; } }

        [Column(CanBeNull = true)]
        public bool Executed { get; set; }

        [Column(CanBeNull = true)]
        public bool Accepted { get; set; }

        [Column(CanBeNull = true)]
        public bool Verified { get; set; }

        [Column]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? OriginalTransactionId { get; set; }

        private IAccount paymentSystemAccount;

        [Column("ct_ps_account_id", CanBeNull = true)]
        [Column("ct_ps_account_id", CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? PaymentSystemAccountId
        {
            get { return paymentSystemAccount?.Id; }
            set { paymentSystemAccount = value != null ? ServiceFactory.Instance.ServerEntities.Get<Account>(value.Value) : null; }
        }

        [Column(CanBeNull = true)]
        [Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? OrderId { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ExternalId { get; set; }

        /// <summary>
        /// Used when rows are loaded, and starts with the current time as the date.
        /// </summary>
        protected CardTransaction() : base(DateTime.Now)
        {
        }

        protected CardTransaction(DateTime date, IPaymentSystem paymentSystem, CardTransactionType type,
            Guid? sessionId, decimal? sum)
            : base(date)
        {
            // The field is assigned directly, which skips the entity lookup that the
            // PaymentSystemGuid setter performs.
            this.paymentSystem = paymentSystem;
            Type = type;
            Sum = sum;
            SessionId = sessionId;
        }

        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);
            // This is a direct cast, unlike the as-checks in sibling classes, so a destination
            // that is not a server CardTransaction throws InvalidCastException.
            var dstCast = (Brarovo.Data.CardTransaction)destination;
            dstCast.PaymentSystem = ((PaymentSystem.PaymentSystem)paymentSystem).NullSafeConvertTo<Brarovo.Data.PaymentSystem>();
            dstCast.Type = Type;
            dstCast.Sum = Sum;
            dstCast.Executed = Executed;
            dstCast.Accepted = Accepted;
            dstCast.Verified = Verified;
            dstCast.OriginalTransactionId = OriginalTransactionId;
            dstCast.OrderId = OrderId;
            dstCast.ExternalId = ExternalId;
        }
    }
}
