/*
 * Holds an immutable set of values describing how a payment is closed. It is built either from an
 * already recorded payment transaction, or from a payment item together with a cheque number and a
 * register mapping. Both public constructors read their sources and pass everything to one private
 * constructor that only assigns properties, so the object never changes after construction.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    using System;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Payment;
    using Brarovo.CashServer.Services.Extensions;

    /// <summary>
    /// Параметры закрытия транзакции.
    /// </summary>
    public class OrderPaymentCloseParameters : IOrderPaymentCloseParameters
    {
        /// <summary>
        /// Указывает на то, что оплата необналичная.
        /// </summary>
        public bool IsDefaultNonCash { get; }

        public bool IsFiscalizedExternally { get; }

        public bool IsProcessedAsDiscount { get; }

        public bool IsFiscalizedAsDiscount { get; }

        public bool IsDiscount { get; }

        public bool IsPrepay { get; }

        public IPaymentType PaymentType { get; }

        public IPaymentMethod PaymentMethod { get; }

        public string Comment { get; }

        public decimal Sum { get; }

        /// <summary>
        /// Taken from the transaction's Type or from the payment type's TransactionType, depending
        /// on which constructor is used.
        /// </summary>
        public Brarovo.Data.TransactionType TransactionType { get; }

        /// <summary>
        /// Comes from the transaction, or from the payment type's PrintCheque value when built from
        /// a payment item.
        /// </summary>
        public bool? NullableIsFiscal { get; }

        /// <summary>
        /// Номер чека.
        /// </summary>
        public int ChequeNumber { get; }

        /// <summary>
        /// Taken from the transaction or, for a payment item, from the register mapping, which also
        /// supplies IsDefaultNonCash.
        /// </summary>
        public string PaymentRegisterId { get; }

        public CurrencyInfo CurrencyInfo { get; }

        /// <summary>
        /// When built from a transaction, this is set only for card transactions; any other
        /// transaction type leaves it null.
        /// </summary>
        public IBankTransactionDetails BankTransactionDetails { get; }

        /// <summary>
        /// IsPrepay is true only when the transaction implements IOrderPrepayClosedTransaction. The
        /// processed-as-discount and discount flags come from IsProcessedAsDiscount() and
        /// IsDiscount() calls rather than stored properties.
        /// </summary>
        public OrderPaymentCloseParameters([Brarovo.Framework.Attributes.JetBrains.NotNull] IOrderPaymentTransaction transaction)
            : this(
                transaction.PaymentType,
                transaction.PaymentComment,
                transaction.PaymentMethod,
                transaction.Sum,
                transaction.Type,
                transaction.NullableIsFiscal,
                transaction.PaymentRegisterId,
                transaction.IsDefaultNonCash,
                transaction.ChequeNumber,
                transaction.IsFiscalizedExternally,
                transaction.IsProcessedAsDiscount(),
                transaction.IsFiscalizedAsDiscount,
                transaction.IsDiscount(),
                transaction is IOrderPrepayClosedTransaction,
                transaction.CurrencyInfo,
                (transaction as Data.CardOrderTransaction)?.BankTransactionDetails)
        {
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));
        }

        /// <summary>
        /// Payment type, method, transaction type and fiscal flag all come from payment.Type. The
        /// cheque number is supplied by the caller, and IsPrepay mirrors payment.Prepay.
        /// </summary>
        public OrderPaymentCloseParameters(
            [Brarovo.Framework.Attributes.JetBrains.NotNull] IPaymentItem payment,
            int chequeNumber,
            [Brarovo.Framework.Attributes.JetBrains.NotNull] IPaymentTypeToRegisterIdMapping paymentTypeToRegisterId)
            : this(
                payment.Type,
                payment.Comment,
                payment.Type.PaymentMethod,
                payment.Sum,
                payment.Type.TransactionType,
                payment.Type.PrintCheque,
                paymentTypeToRegisterId.RegisterId,
                paymentTypeToRegisterId.IsDefaultNonCash,
                chequeNumber,
                payment.IsFiscalizedExternally,
                payment.IsProcessedAsDiscount,
                payment.IsFiscalizedAsDiscount,
                payment.IsDiscount(),
                payment.Prepay,
                payment.CurrencyInfo,
                payment.BankTransactionDetails)
        {
            if (payment == null)
                throw new ArgumentNullException(nameof(payment));

            if (paymentTypeToRegisterId == null)
                throw new ArgumentNullException(nameof(paymentTypeToRegisterId));
        }

        /// <summary>
        /// Performs no validation, and bankTransactionDetails defaults to null when a caller omits
        /// it.
        /// </summary>
        private OrderPaymentCloseParameters(
            IPaymentType paymentType,
            string comment,
            IPaymentMethod paymentMethod,
            decimal sum,
            Brarovo.Data.TransactionType transactionType,
            bool? nullableIsFiscal,
            string paymentRegisterId,
            bool isDefaultNonCash,
            int chequeNumber,
            bool isFiscalizedExternally,
            bool isProcessedAsDiscount,
            bool isFiscalizedAsDiscount,
            bool isDiscount,
            bool isPrepay,
            CurrencyInfo currencyInfo,
            IBankTransactionDetails bankTransactionDetails = null)
        {
            PaymentType = paymentType;
            Comment = comment;
            PaymentMethod = paymentMethod;
            Sum = sum;
            TransactionType = transactionType;
            NullableIsFiscal = nullableIsFiscal;
            PaymentRegisterId = paymentRegisterId;
            IsDefaultNonCash = isDefaultNonCash;
            ChequeNumber = chequeNumber;
            IsFiscalizedExternally = isFiscalizedExternally;
            IsProcessedAsDiscount = isProcessedAsDiscount;
            IsFiscalizedAsDiscount = isFiscalizedAsDiscount;
            IsDiscount = isDiscount;
            IsPrepay = isPrepay;
            CurrencyInfo = currencyInfo;
            BankTransactionDetails = bankTransactionDetails;
        }
    }
}
