/*
 * Represents closing a prepayment as an OrderPaymentTransaction with nothing added. The full
 * constructor fills the payment fields (payment type, order id, cheque number, fiscal flag)
 * through the base class. CurrencyRateInfo and SumInCurrency are never set by any constructor here
 * and stay null until their setters are called.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Транзакция - закрытие собственного аванса.
    /// </summary>
    [DataClass("OrderPrepayClosedTransaction")]
    public class OrderPrepayClosedTransaction : OrderPaymentTransaction
    {
        /// <summary>
        /// Protected empty constructor: the payment fields remain null, including PaymentType.
        /// </summary>
        protected OrderPrepayClosedTransaction()
        {
        }

        /// <summary>
        /// Twenty arguments in total. The base stores the final four in its own fields and passes
        /// the first sixteen further up. IsFiscal may be null, meaning the flag was not given.
        /// </summary>
        public OrderPrepayClosedTransaction(System.Guid id,
                                            DepartmentEntity department,
                                            System.DateTime date,
                                            ProductSize productSize,
                                            TransactionType type,
                                            AccountingTransactionPart from,
                                            AccountingTransactionPart to,
                                            decimal? sum,
                                            string num,
                                            System.Guid? documentId,
                                            System.Guid? documentItemId,
                                            string comment,
                                            System.Guid? sessionId,
                                            System.Guid? causeEventId,
                                            User cashier,
                                            AuthData auth,
                                            PaymentType paymentType,
                                            System.Guid? orderId,
                                            int? chequeNumber,
                                            bool? isFiscal) :
            base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth, paymentType, orderId, chequeNumber,
                 isFiscal)
        {
        }

        /// <summary>
        /// Payment type, order id, cheque number and fiscal flag are not taken here and stay null
        /// after this constructor.
        /// </summary>
        public OrderPrepayClosedTransaction(System.Guid id, System.DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to) :
            base(id, date, type, from, to)
        {
        }
    }
}
