/*
 * An immutable record of one prepayment on an order. It holds the amount, payment type, cash
 * session, fiscal flag, the user and auth data behind it, and optional currency details. The
 * constructor fixes every value, and each is exposed read-only.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Data
{
    public sealed class OrderPrepayInfo : IOrderPrepayInfo
    {
        public OrderPrepayInfo(DateTime date, IBaseOrder order, IPaymentType paymentType, decimal prepaySum,
            Guid sessionId, int sessionNum, bool isFiscal, bool prepaidInClosedCafeSession, IAuthData auth, IUser user,
            ICashDrawer externalCashDrawer, CurrencyInfo currencyInfo, Guid? overrideOrderId = default)
        {
            Date = date;
            Order = order;
            PaymentType = paymentType;
            PrepaySum = prepaySum;
            SessionId = sessionId;
            SessionNum = sessionNum;
            IsFiscal = isFiscal;
            PrepaidInClosedCafeSession = prepaidInClosedCafeSession;
            Auth = auth;
            User = user;
            ExternalCashDrawer = externalCashDrawer;
            CurrencyInfo = currencyInfo;
            // An explicit override wins. Otherwise the id is read from order, so order must be
            // non-null when no override is passed.
            OrderId = overrideOrderId ?? order.Id;
        }

        public Guid SessionId { get; }

        public int SessionNum { get; }

        public IAuthData Auth { get; }

        public IUser User { get; }

        public DateTime Date { get; }

        public IBaseOrder Order { get; }

        public Guid OrderId { get; }

        public IPaymentType PaymentType { get; }

        public decimal PrepaySum { get; }

        /// <summary>
        /// A negative sum marks the prepayment as a return, while a zero sum does not count as one.
        /// </summary>
        public bool IsReturn => PrepaySum < 0;

        public ICashDrawer ExternalCashDrawer { get; }

        public CurrencyInfo CurrencyInfo { get; }

        public bool IsFiscal { get; }

        public bool PrepaidInClosedCafeSession { get; }
    }
}
