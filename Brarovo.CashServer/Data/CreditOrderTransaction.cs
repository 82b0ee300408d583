/*
 * Records an order payment on credit to a counteragent under event code "CredOT", with a flag for
 * whether the counteragent's card was slided. The public event-based constructor picks the
 * destination account from the counteragent's role through GetAccountFromCounteragent. The
 * protected constructors take their accounts directly. Every non-default constructor passes a null
 * currency info. Conversion creates a server CreditOrderTransaction.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data
{
    [Table("FrontDataTransaction")]
    public class CreditOrderTransaction : OrderPaymentTransaction, ICreditPaymentTransaction
    {
        public new const string Code = "CredOT";

        /// <summary>
        /// Reads the counteragent from the To part of the transaction.
        /// </summary>
        public IUser Counteragent { get { return To.Counteragent; } }

        /// <summary>
        /// Nullable column, so a null value stays distinct from false.
        /// </summary>
        [Column("cot_counteragent_card_slided", CanBeNull = true)]
        public bool? CreditCounteragentCardSlided
        {
            get { return creditCounteragentCardSlided; }
            set { creditCounteragentCardSlided = value; }
        }

        private bool? creditCounteragentCardSlided;

        public CreditOrderTransaction()
        {
            EventCode = Code;
        }

        /// <summary>
        /// Money moves from revenue incoming to the account chosen by the counteragent's role. For
        /// example, a supplier who is not an employee lands on SuppliersAccount.
        /// </summary>
        public CreditOrderTransaction(decimal sum, IUser counteragent, IOrderPaymentEvent evt, IPaymentType type, TransactionType transactionType, string paymentRegisterId, bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
            : base(evt.Date, type, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming,
                   GetAccountFromCounteragent(counteragent), sum, null, counteragent, evt, transactionType, paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt, currencyInfo: null)
        {
            EventCode = Code;
        }

        /// <summary>
        /// The accounts are supplied by the caller, and the remaining values come from the prepay
        /// info.
        /// </summary>
        protected CreditOrderTransaction(IOrderPrepayInfo evt, IAccount accounFrom, IAccount accountTo, IUser counteragent,
            TransactionType transactionType, string paymentRegisterId, bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
            : base(evt.Date, evt.PaymentType, accounFrom, accountTo, evt.PrepaySum, null, counteragent, evt.User, evt.SessionId, evt.SessionNum, evt.Auth, Guid.Empty, evt.OrderId, transactionType, paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt, currencyInfo: null)
        {
            EventCode = Code;
        }

        /// <summary>
        /// The date is DateTime.Now, the session comes from the cafe session, and the accounts are
        /// given explicitly.
        /// </summary>
        protected CreditOrderTransaction(IPaymentType paymentType, decimal sum, ICafeSession cafeSession,
            IUser cashier, Guid orderId, IAccount accounFrom, IAccount accountTo, IUser counteragent, TransactionType transactionType, string paymentRegisterId, bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
            : base(DateTime.Now, paymentType, accounFrom, accountTo, sum, null, counteragent, cashier,
                   cafeSession.Id, cafeSession.Number, null, Guid.Empty, orderId, transactionType, paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt, currencyInfo: null)
        {
            EventCode = Code;
        }

        protected override Brarovo.Data.OrderPaymentTransaction CreateServerOrderPaymentTransaction()
        {
            return new Brarovo.Data.CreditOrderTransaction();
        }

        /// <summary>
        /// The employee check runs first, so a counteragent flagged as both employee and supplier
        /// goes to employee current liabilities. One flagged as neither goes to client deposits. A
        /// null counteragent throws NullReferenceException.
        /// </summary>
        protected static IAccount GetAccountFromCounteragent(IUser counteragent)
        {
            // если это - сотрудник, то по счету "Текущие обязательства перед сотрудниками",
            // если поставщик - то по счету поставщиков,
            // иначе - по счету "Депонированные средства клиентов"
            return counteragent.IsEmployee ? ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.EmployeeCurrentLiabilities
                : counteragent.IsSupplier ? ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.SuppliersAccount
                : ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.ClientDeposits;
        }
    }
}
