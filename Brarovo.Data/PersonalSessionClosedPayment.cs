/*
 * Declares a CounteragentTransaction subtype that adds no fields of its own, so its type alone
 * sets these payments apart. Both constructors only pass their arguments on to the base.
 */
using System;
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PersonalSessionClosedPayment")]
    public class PersonalSessionClosedPayment : CounteragentTransaction
    {
        /// <summary>
        /// Protected and empty, so outside code gets instances from one of the two forwarding
        /// constructors or from a subclass.
        /// </summary>
        protected PersonalSessionClosedPayment()
        {
        }

        public PersonalSessionClosedPayment(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, decimal? sum, string num, Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId, Guid? causeEventId, User cashier, AuthData auth)
            : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth)
        {
        }

        public PersonalSessionClosedPayment(Guid id, DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to)
            : base(id, date, type, from, to)
        {
        }
    }
}
