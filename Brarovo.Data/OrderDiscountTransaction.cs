/*
 * Declares the discount transaction as a CafeSessionTransaction subclass with no fields of its
 * own. Construction goes through the base class in one of two shapes: full, with session, cause
 * event, cashier and auth data, or short, with identity, date, type and parts only.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Транзакция - предоставление скидки.
    /// </summary>
    [DataClass("OrderDiscountTransaction")]
    public class OrderDiscountTransaction : CafeSessionTransaction
    {
        /// <summary>
        /// Protected empty constructor; nothing is assigned here, so all inherited state stays at
        /// defaults.
        /// </summary>
        protected OrderDiscountTransaction()
        {
        }

        /// <summary>
        /// Sixteen arguments forwarded positionally. The last three (causeEventId, cashier, auth)
        /// are what CafeSessionTransaction adds over a plain accounting transaction.
        /// </summary>
        public OrderDiscountTransaction(System.Guid id,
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
                                        AuthData auth) :
            base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth)
        {
        }

        /// <summary>
        /// Leaves session, cause event, cashier and auth unset; callers needing them must use the
        /// full constructor or the setters.
        /// </summary>
        public OrderDiscountTransaction(System.Guid id, System.DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to) :
            base(id, date, type, from, to)
        {
        }
    }
}
