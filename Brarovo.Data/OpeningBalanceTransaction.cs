/*
 * Declares the opening-balance transaction as a data class that adds no state to
 * AccountingTransaction. Its two public constructors pass their arguments straight to the matching
 * base constructors.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Транзакция - оприходование.
    /// </summary>
    [DataClass("OpeningBalanceTransaction")]
    public class OpeningBalanceTransaction : AccountingTransaction
    {
        /// <summary>
        /// Protected, so only this class and subclasses can create an instance with every inherited
        /// field at its default.
        /// </summary>
        protected OpeningBalanceTransaction()
        {
        }

        /// <summary>
        /// All thirteen arguments go to the base in the same order. A reorder would silently swap
        /// same-typed values such as documentId and documentItemId.
        /// </summary>
        public OpeningBalanceTransaction(System.Guid id,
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
                                         System.Guid? sessionId) :
            base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId)
        {
        }

        /// <summary>
        /// Short form with only identity, date, type and the two parts; the other inherited fields
        /// keep whatever the base short constructor leaves.
        /// </summary>
        public OpeningBalanceTransaction(System.Guid id, System.DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to) :
            base(id, date, type, from, to)
        {
        }
    }
}
