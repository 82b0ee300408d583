/*
 * Counteragent transaction that adds no fields of its own. Both constructors pass their arguments
 * straight to CounteragentTransaction, so in this code it differs from its base only by its type
 * and its DataClass name.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PayInOutTransaction"), PublicAPI]
    public class PayInOutTransaction : CounteragentTransaction
    {
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
                  "because it is intended for RPC purposes only.")]
        public PayInOutTransaction()
        {
        }

        /// <summary>
        /// Passes all sixteen arguments to the base constructor unchanged and in the same order.
        /// </summary>
        public PayInOutTransaction(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize,
            TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, decimal? sum, string num,
            Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId, Guid? causeEventId, User cashier,
            AuthData auth) : base(id, department, date, productSize, type, from, to, sum, num,
            documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth)
        {
        }

        /// <summary>
        /// Supplies only the id, date, type and the from and to parts to the base.
        /// </summary>
        public PayInOutTransaction(Guid id, DateTime date, TransactionType type, AccountingTransactionPart from,
            AccountingTransactionPart to) : base(id, date, type, from, to)
        {
        }
    }
}
