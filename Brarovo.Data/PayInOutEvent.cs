/*
 * User action event that records a payment movement at a cash register. The full constructor
 * passes the shared event data to UserActionEvent and stores the cashier, transaction type,
 * counteragent, payment owner, cash register, sum and account. AccountTo, CashFlowCategory and
 * ActualDate have no constructor parameter and are filled only through their setters. The
 * two-argument constructor sets only the id and date, leaving every field declared here at its
 * default.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PayInOutEvent"), PublicAPI]
    public class PayInOutEvent : UserActionEvent
    {
        private User cashier;

        /// <summary>
        /// Only stored here; this class creates no transaction from it.
        /// </summary>
        private TransactionType type;

        private User counterAgent;

        /// <summary>
        /// A free string kept apart from the counterAgent user reference; both can be set at once,
        /// and nothing here decides which one applies.
        /// </summary>
        private string paymentOwner;

        private CashRegister cashRegister;

        private decimal? sum;

        /// <summary>
        /// account is set by the full constructor, while accountTo is set only through its setter.
        /// </summary>
        private Account account;

        private Account accountTo;

        private CashFlowCategory cashFlowCategory;

        /// <summary>
        /// Kept apart from the event date passed to the base; nothing here keeps the two in step.
        /// </summary>
        private DateTime? actualDate;

        /// <summary>
        /// Leaves the base event data and every field declared here at their defaults.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
                  "because it is intended for RPC purposes only.")]
        public PayInOutEvent()
        {
        }

        public PayInOutEvent(Guid id, DepartmentEntity department, DateTime date, UserActionEventType eventType,
            User user, Terminal terminal, CafeSessionProperties session, AuthData auth, string comment, User cashier,
            TransactionType type, User counterAgent, string paymentOwner, CashRegister cashRegister, decimal? sum,
            Account account) : base(id, department, date, eventType, user, terminal, session, auth, comment)
        {
            this.cashier = cashier;
            this.type = type;
            this.counterAgent = counterAgent;
            this.paymentOwner = paymentOwner;
            this.cashRegister = cashRegister;
            // Nullable and not range-checked, so zero and negative amounts are stored unchanged.
            this.sum = sum;
            this.account = account;
        }

        public PayInOutEvent(Guid id, DateTime date) : base(id, date)
        {
        }

        public User Cashier
        {
            get => this.cashier;
            set => this.cashier = value;
        }

        public TransactionType Type
        {
            get => this.type;
            set => this.type = value;
        }

        public User CounterAgent
        {
            get => this.counterAgent;
            set => this.counterAgent = value;
        }

        public string PaymentOwner
        {
            get => this.paymentOwner;
            set => this.paymentOwner = value;
        }

        public CashRegister CashRegister
        {
            get => this.cashRegister;
            set => this.cashRegister = value;
        }

        public decimal? Sum
        {
            get => this.sum;
            set => this.sum = value;
        }

        public Account Account
        {
            get => this.account;
            set => this.account = value;
        }

        public Account AccountTo
        {
            get => this.accountTo;
            set => this.accountTo = value;
        }

        public CashFlowCategory CashFlowCategory
        {
            get => this.cashFlowCategory;
            set => this.cashFlowCategory = value;
        }

        public DateTime? ActualDate
        {
            get => this.actualDate;
            set => this.actualDate = value;
        }
    }
}
