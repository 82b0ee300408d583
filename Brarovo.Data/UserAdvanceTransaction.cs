/*
 * Declares a CounteragentTransaction subtype with no fields of its own. Both constructors pass
 * their arguments to the base without change.
 */
using System;
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("UserAdvanceTransaction")]
    public class UserAdvanceTransaction : CounteragentTransaction
    {
        /// <summary>
        /// Protected, so only code within the class hierarchy can create an instance without
        /// arguments.
        /// </summary>
        protected UserAdvanceTransaction()
        {
        }

        /// <summary>
        /// The sixteen arguments must follow CounteragentTransaction's order exactly, because they
        /// are passed through by position.
        /// </summary>
        public UserAdvanceTransaction(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, decimal? sum, string num, Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId, Guid? causeEventId, User cashier, AuthData auth)
            : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth)
        {
        }

        public UserAdvanceTransaction(Guid id, DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to)
            : base(id, date, type, from, to)
        {
        }
    }
}
