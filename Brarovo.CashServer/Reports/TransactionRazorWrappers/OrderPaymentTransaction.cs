/*
 * Wraps a cash-server order payment transaction as an IOrderPaymentTransaction for print
 * templates. Create checks its arguments and picks a nested subclass from the transaction's
 * runtime type, so the wrapper also implements the matching voucher, credit, cash, prepay or
 * prepay-closed interface. The base constructor resolves the order entity, delivery flag and
 * currency info once, while the order wrapper and the parsed transaction type are built lazily on
 * first read. The remaining properties read the underlying transaction on each access and wrap
 * entities through the context's RmsEntityWrapContext.
 */
using System;
using Brarovo.CashServer.Reports.CashServerEntityRazorWrappers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Common.Localization;
using Brarovo.Data;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using CurrencyInfo = Brarovo.CashServer.Reports.CashServerEntityRazorWrappers.CurrencyInfo;

namespace Brarovo.CashServer.Reports.TransactionRazorWrappers
{
    class OrderPaymentTransaction : IOrderPaymentTransaction
    {
        private readonly CashServer.Data.OrderPaymentTransaction transaction;
        private readonly Lazy<IOrder> order;
        private readonly WrapContext context;

        /// <summary>
        /// Private, so instances come only from Create and the nested subclasses. It reads
        /// TransactionOrderId.Value without a check and relies on Create having rejected
        /// transactions without an order id.
        /// </summary>
        private OrderPaymentTransaction(WrapContext context, CashServer.Data.OrderPaymentTransaction transaction)
        {
            this.context = context;
            this.transaction = transaction;
            // Parsing is deferred, so an unsupported type throws NotSupportedException on the
            // first read of TransactionType rather than during Create. With isThreadSafe false the
            // Lazy does no locking, and a thrown exception is cached and rethrown on later reads.
            this.transactionType = new Lazy<OrderPaymentTransactionType>(() => ParseOrderPaymentTransactionType(transaction.Type), false);

            // The entity lookup runs at construction because IsDeliveryOrder needs it, and the is
            // test gives false if the lookup yields null. Wrapping the entity into an IOrder waits
            // until Order is first read.
            var transactionOrderEntity = ServiceFactory.Instance.FrontEntities.TryGet<Services.Data.Orders.IBaseOrderEntity>(transaction.TransactionOrderId.Value);
            this.IsDeliveryOrder = transactionOrderEntity is IDeliveryOrderEntity;
            this.order = new Lazy<IOrder>(() => context.NullSafeWrapOrGetWrapped(transactionOrderEntity), false);

            // Currency, rate and sum are captured once here; a transaction without CurrencyInfo
            // leaves this property null.
            this.CurrencyInfo = transaction.CurrencyInfo == null
                ? null
                : new CurrencyInfo(context.RmsEntityWrapContext.WrapOrGetWrapped(transaction.CurrencyInfo.Currency),
                    transaction.CurrencyInfo.Rate, transaction.CurrencyInfo.Sum);
        }

        internal static IOrderPaymentTransaction Create(WrapContext context, CashServer.Data.OrderPaymentTransaction transaction)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (transaction == null)
                throw new ArgumentNullException("transaction");
            if (!transaction.TransactionOrderId.HasValue)
                throw new ArgumentException("Transaction hasn't order id.", "transaction");

            // The as checks run in this fixed order and the first match wins, so a transaction
            // matching several of these types gets the wrapper of the earliest one.
            var creditOrderPrepayTransaction = transaction as CashServer.Data.Entities.CreditOrderPrepayTransaction;
            if (creditOrderPrepayTransaction != null)
                return new CreditOrderPrepayTransaction(context, creditOrderPrepayTransaction);

            var creditOrderPrepayClosedTransaction = transaction as CashServer.Data.CreditOrderPrepayClosedTransaction;
            if (creditOrderPrepayClosedTransaction != null)
                return new CreditOrderPrepayClosedTransaction(context, creditOrderPrepayClosedTransaction);

            var creditOrderTransaction = transaction as CashServer.Data.CreditOrderTransaction;
            if (creditOrderTransaction != null)
                return new CreditOrderTransaction(context, creditOrderTransaction);

            var cashOrderPrepayTransaction = transaction as CashServer.Data.CashOrderPrepayTransaction;
            if (cashOrderPrepayTransaction != null)
                return new CashOrderPrepayTransaction(context, cashOrderPrepayTransaction);

            var cashOrderPrepayClosedTransaction = transaction as CashServer.Data.CashOrderPrepayClosedTransaction;
            if (cashOrderPrepayClosedTransaction != null)
                return new CashOrderPrepayClosedTransaction(context, cashOrderPrepayClosedTransaction);

            var cashOrderTransaction = transaction as CashServer.Data.CashOrderTransaction;
            if (cashOrderTransaction != null)
                return new CashOrderTransaction(context, cashOrderTransaction);

            var voucherOrderPrepayTransaction = transaction as CashServer.Data.Entities.VoucherOrderPrepayTransaction;
            if (voucherOrderPrepayTransaction != null)
                return new VoucherOrderPrepayTransaction(context, voucherOrderPrepayTransaction);

            var voucherOrderPrepayClosedTransaction = transaction as CashServer.Data.VoucherOrderPrepayClosedTransaction;
            if (voucherOrderPrepayClosedTransaction != null)
                return new VoucherOrderPrepayClosedTransaction(context, voucherOrderPrepayClosedTransaction);

            var voucherOrderTransaction = transaction as CashServer.Data.Entities.VoucherOrderTransaction;
            if (voucherOrderTransaction != null)
                return new VoucherOrderTransaction(context, voucherOrderTransaction);

            // Interface tests come only after every concrete type. A transaction that matches none
            // of those types but implements a prepay interface still gets a wrapper exposing that
            // interface, with base members only.
            if (transaction is Services.Data.IOrderPrepayTransaction)
                return new OrderPrepayTransaction(context, transaction);

            if (transaction is Services.Data.IOrderPrepayClosedTransaction)
                return new OrderPrepayClosedTransaction(context, transaction);

            // Anything else gets the plain wrapper, which implements IOrderPaymentTransaction
            // alone.
            return new OrderPaymentTransaction(context, transaction);
        }

        /// <summary>
        /// Create guaranteed an id at construction; if the id is cleared later, this returns
        /// Guid.Empty rather than throwing.
        /// </summary>
        public Guid OrderId { get { return transaction.TransactionOrderId.GetValueOrDefault(); } }

        /// <summary>
        /// Wrapped once on first read, and the same wrapper is returned afterwards.
        /// </summary>
        public IOrder Order { get { return order.Value; } }

        /// <summary>
        /// Unlike CurrencyInfo and IsDeliveryOrder, members like this one go to the underlying
        /// transaction on every read, so they follow later changes to it.
        /// </summary>
        public IUser Cashier { get { return context.RmsEntityWrapContext.WrapOrGetWrapped(transaction.Cashier); } }

        /// <summary>
        /// A new AuthData is built on every read.
        /// </summary>
        public IAuthData AuthData { get { return new Services.RmsEntityRazorWrappers.AuthData(transaction.Auth, context.RmsEntityWrapContext); } }

        public DateTime Date { get { return transaction.Date; } }

        public decimal Sum { get { return transaction.Sum; } }

        public bool IsFiscal { get { return transaction.NullableIsFiscal.Value; } }

        public bool IsPurchase { get { return transaction.IsPurchase; } }

        public bool IsWaiterDebt { get { return transaction.IsWaiterDebt; } }

        public bool IsDeliveryOrder { get; }

        public ICurrencyInfo CurrencyInfo { get; }

        public IPaymentType PaymentType { get { return context.RmsEntityWrapContext.WrapOrGetWrapped(transaction.PaymentType); } }

        public IDonationType DonationType { get { return context.RmsEntityWrapContext.NullSafeWrapOrGetWrapped(transaction.DonationType); } }

        private readonly Lazy<OrderPaymentTransactionType> transactionType;
        public OrderPaymentTransactionType TransactionType { get { return transactionType.Value; } }

        public int ChequeNumber { get { return transaction.ChequeNumber; } }

        /// <summary>
        /// Compares with the static object.Equals, checking the ten supported values in turn. For
        /// example, PREPAY_RETURN yields PrepayReturn, and any other value ends in
        /// NotSupportedException naming its raw value and local name.
        /// </summary>
        private static OrderPaymentTransactionType ParseOrderPaymentTransactionType(TransactionType transactionType)
        {
            if (Equals(transactionType, Brarovo.Data.TransactionType.CASH))
                return OrderPaymentTransactionType.Cash;
            if (Equals(transactionType, Brarovo.Data.TransactionType.CARD))
                return OrderPaymentTransactionType.Card;
            if (Equals(transactionType, Brarovo.Data.TransactionType.CREDIT))
                return OrderPaymentTransactionType.Credit;
            if (Equals(transactionType, Brarovo.Data.TransactionType.ON_THE_HOUSE))
                return OrderPaymentTransactionType.OnTheHouse;
            if (Equals(transactionType, Brarovo.Data.TransactionType.PREPAY_CLOSED))
                return OrderPaymentTransactionType.PrepayClosed;
            if (Equals(transactionType, Brarovo.Data.TransactionType.PREPAY))
                return OrderPaymentTransactionType.Prepay;
            if (Equals(transactionType, Brarovo.Data.TransactionType.PREPAY_RETURN))
                return OrderPaymentTransactionType.PrepayReturn;
            if (Equals(transactionType, Brarovo.Data.TransactionType.PREPAY_CLOSED_RETURN))
                return OrderPaymentTransactionType.PrepayClosedReturn;
            if (Equals(transactionType, Brarovo.Data.TransactionType.REVENUE_RETURN))
                return OrderPaymentTransactionType.RevenueReturn;
            if (Equals(transactionType, Brarovo.Data.TransactionType.TIPS))
                return OrderPaymentTransactionType.Tips;
            throw new NotSupportedException("Transaction of type " + transactionType._Value + " (" + transactionType.GetLocalName() + ") is not supported.");
        }

        /// <summary>
        /// Not sealed because the voucher prepay variants derive from it. Nominal and VouchersNum
        /// are copied at construction, and a missing value becomes 0.
        /// </summary>
        private class VoucherOrderTransaction : OrderPaymentTransaction, IVoucherPaymentTransaction
        {
            internal VoucherOrderTransaction(WrapContext context, CashServer.Data.Entities.VoucherOrderTransaction transaction)
                : base(context, transaction)
            {
                this.Nominal = transaction.Nominal.GetValueOrDefault();
                this.VouchersNum = transaction.VouchersNum.GetValueOrDefault();
            }

            public decimal Nominal { get; }
            public int VouchersNum { get; }
        }

        /// <summary>
        /// Adds only the IOrderPrepayTransaction interface, so templates can tell a voucher
        /// prepayment apart by type while reading the same voucher fields.
        /// </summary>
        private sealed class VoucherOrderPrepayTransaction : VoucherOrderTransaction, IOrderPrepayTransaction
        {
            internal VoucherOrderPrepayTransaction(WrapContext context, CashServer.Data.Entities.VoucherOrderPrepayTransaction transaction)
                : base(context, transaction)
            {
            }
        }

        private sealed class VoucherOrderPrepayClosedTransaction : VoucherOrderTransaction, IOrderPrepayClosedTransaction
        {
            internal VoucherOrderPrepayClosedTransaction(WrapContext context, CashServer.Data.VoucherOrderPrepayClosedTransaction transaction)
                : base(context, transaction)
            {
            }
        }

        /// <summary>
        /// Counteragent is wrapped once at construction, and a missing card-slided flag reads as
        /// false.
        /// </summary>
        private class CreditOrderTransaction : OrderPaymentTransaction, ICreditPaymentTransaction
        {
            internal CreditOrderTransaction(WrapContext context, CashServer.Data.CreditOrderTransaction transaction)
                : base(context, transaction)
            {
                this.Counteragent = context.RmsEntityWrapContext.NullSafeWrapOrGetWrapped(transaction.Counteragent);
                this.CreditCounteragentCardSlided = transaction.CreditCounteragentCardSlided.GetValueOrDefault();
            }

            public IUser Counteragent { get; }

            public bool CreditCounteragentCardSlided { get; }
        }

        /// <summary>
        /// Like the voucher variants, this and the prepay-closed class below add no members beyond
        /// CreditOrderTransaction, only the prepay or prepay-closed interface.
        /// </summary>
        private sealed class CreditOrderPrepayTransaction : CreditOrderTransaction, IOrderPrepayTransaction
        {
            internal CreditOrderPrepayTransaction(WrapContext context, CashServer.Data.Entities.CreditOrderPrepayTransaction transaction)
                : base(context, transaction)
            {
            }
        }

        private sealed class CreditOrderPrepayClosedTransaction : CreditOrderTransaction, IOrderPrepayClosedTransaction
        {
            internal CreditOrderPrepayClosedTransaction(WrapContext context, CashServer.Data.CreditOrderPrepayClosedTransaction transaction)
                : base(context, transaction)
            {
            }
        }

        /// <summary>
        /// Adds no members; ICashPaymentTransaction is all it contributes, and the cash prepay
        /// variants below derive from it.
        /// </summary>
        private class CashOrderTransaction : OrderPaymentTransaction, ICashPaymentTransaction
        {
            internal CashOrderTransaction(WrapContext context, CashServer.Data.CashOrderTransaction transaction)
                : base(context, transaction)
            {
            }
        }

        private sealed class CashOrderPrepayTransaction : CashOrderTransaction, IOrderPrepayTransaction
        {
            internal CashOrderPrepayTransaction(WrapContext context, CashServer.Data.CashOrderPrepayTransaction transaction)
                : base(context, transaction)
            {
            }
        }

        private sealed class CashOrderPrepayClosedTransaction : CashOrderTransaction, IOrderPrepayClosedTransaction
        {
            internal CashOrderPrepayClosedTransaction(WrapContext context, CashServer.Data.CashOrderPrepayClosedTransaction transaction)
                : base(context, transaction)
            {
            }
        }

        /// <summary>
        /// Used by Create for transactions recognised only by the IOrderPrepayTransaction
        /// interface, so it exposes base payment data without voucher, credit or cash members.
        /// </summary>
        private sealed class OrderPrepayTransaction : OrderPaymentTransaction, IOrderPrepayTransaction
        {
            internal OrderPrepayTransaction(WrapContext context, CashServer.Data.OrderPaymentTransaction transaction)
                : base(context, transaction)
            {
            }
        }

        /// <summary>
        /// Counterpart of OrderPrepayTransaction for transactions recognised only by
        /// IOrderPrepayClosedTransaction.
        /// </summary>
        private sealed class OrderPrepayClosedTransaction : OrderPaymentTransaction, IOrderPrepayClosedTransaction
        {
            internal OrderPrepayClosedTransaction(WrapContext context, CashServer.Data.OrderPaymentTransaction transaction)
                : base(context, transaction)
            {
            }
        }
    }
}
