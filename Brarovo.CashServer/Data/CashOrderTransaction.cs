/*
 * Records an order payment in cash under event code "COT". Every non-default constructor passes
 * isDefaultNonCash true and an empty payment register id, and forwards the currency info
 * unchanged. They differ only in where the date, accounts, session and cashier come from.
 * Conversion creates a server CashOrderTransaction through CreateServerOrderPaymentTransaction,
 * and no cash-specific fields are added.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data
{
    [Table("FrontDataTransaction")]
    public class CashOrderTransaction : OrderPaymentTransaction
    {
        public new const string Code = "COT";

        public CashOrderTransaction()
        {
            EventCode = Code;
        }

        /// <summary>
        /// The date is an explicit parameter rather than evt.Date, and the source account is the
        /// configured revenue incoming account.
        /// </summary>
        public CashOrderTransaction(IPaymentType paymentType, decimal sum, IOrderPaymentEvent evt, DateTime date,
            IAccount accountTo, TransactionType transactionType,
            ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt, CurrencyInfo currencyInfo)
            : base(date, paymentType, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming,
                   accountTo, sum, null, null, evt, transactionType, isDefaultNonCash: true, externalCashDrawer: externalCashDrawer, isPurchase: isPurchase, isWaiterDebt: isWaiterDebt, paymentRegisterId: "", currencyInfo: currencyInfo)
        {
            EventCode = Code;
        }

        /// <summary>
        /// The date, payment type, prepay sum, user, session, auth and order id come from the
        /// prepay info, and the cause event id is Guid.Empty.
        /// </summary>
        protected CashOrderTransaction(IOrderPrepayInfo evt, IAccount accountFrom, IAccount accountTo,
            TransactionType transactionType,
            ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt, CurrencyInfo currencyInfo)
            : base(evt.Date, evt.PaymentType, accountFrom, accountTo, evt.PrepaySum, null, evt.User, evt.User,
                   evt.SessionId, evt.SessionNum, evt.Auth, Guid.Empty, evt.OrderId, transactionType, "", isDefaultNonCash: true, externalCashDrawer: externalCashDrawer, isPurchase: isPurchase, isWaiterDebt: isWaiterDebt, currencyInfo: currencyInfo)
        {
            EventCode = Code;
        }

        /// <summary>
        /// The date is DateTime.Now, and the session id and number come from the given cafe
        /// session.
        /// </summary>
        public CashOrderTransaction(IPaymentType paymentType, decimal sum, ICafeSession cafeSession,
            IUser cashier, Guid orderId, IAccount accountFrom, IAccount accountTo, TransactionType transactionType,
            ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt, CurrencyInfo currencyInfo)
            : base(DateTime.Now, paymentType, accountFrom, accountTo, sum, null, null, cashier,
                   cafeSession.Id, cafeSession.Number, null, Guid.Empty, orderId, transactionType, isDefaultNonCash: true, externalCashDrawer: externalCashDrawer, isPurchase: isPurchase, isWaiterDebt: isWaiterDebt, paymentRegisterId: "", currencyInfo: currencyInfo)
        {
            EventCode = Code;
        }

        /// <summary>
        /// This variant has no external cash drawer and is neither a purchase nor a waiter debt. It
        /// adds a counteragent on the from side.
        /// </summary>
        public CashOrderTransaction(IPaymentType paymentType, decimal sum, ICafeSession cafeSession,
            IUser cashier, Guid orderId, IAccount accountFrom, IAccount accountTo, TransactionType transactionType,
            CurrencyInfo currencyInfo,
            IUser counteragentFrom)
            : base(DateTime.Now, paymentType, accountFrom, accountTo, sum, counteragentFrom, null, cashier,
                   cafeSession.Id, cafeSession.Number, null, Guid.Empty, orderId, transactionType, isDefaultNonCash: true, externalCashDrawer: null, isPurchase: false, isWaiterDebt: false, paymentRegisterId: "", currencyInfo: currencyInfo)
        {
            EventCode = Code;
        }

        /// <summary>
        /// Gives the base conversion a server CashOrderTransaction to fill.
        /// </summary>
        protected override Brarovo.Data.OrderPaymentTransaction CreateServerOrderPaymentTransaction()
        {
            return new Brarovo.Data.CashOrderTransaction();
        }
    }
}
