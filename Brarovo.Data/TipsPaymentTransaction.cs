/*
 * Represents a tips payment as an OrderPaymentTransaction that adds no fields. Unlike the
 * prepayment transactions, its parameterless constructor is public but marked obsolete for RPC
 * use. Its other two constructors follow the same full and short shapes and forward everything to
 * the base.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Транзакция - оплата чаевых.
    /// </summary>
    [DataClass("TipsPaymentTransaction")]
    public class TipsPaymentTransaction : OrderPaymentTransaction
    {
#pragma warning disable DF0025
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public TipsPaymentTransaction()
#pragma warning restore DF0025
        {
        }

        /// <summary>
        /// Full form: the payment type identifies which payment the tips belong to, and the order
        /// id and cheque number tie it to a specific order and receipt. All of these are stored
        /// only by the base class.
        /// </summary>
        public TipsPaymentTransaction(System.Guid id,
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
        /// With this form, PaymentType is null until set, as are the order id, cheque number and
        /// fiscal flag.
        /// </summary>
        public TipsPaymentTransaction(System.Guid id, System.DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to) :
            base(id, date, type, from, to)
        {
        }
    }
}
