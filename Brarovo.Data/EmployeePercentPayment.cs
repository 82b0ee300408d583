/*
 * Counteragent transaction that also records a sales sum. The full constructor forwards sixteen
 * transaction arguments to CounteragentTransaction and then stores salesSum. The short constructor
 * leaves SalesSum null.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EmployeePercentPayment"), PublicAPI]
    public class EmployeePercentPayment : CounteragentTransaction
    {
        private decimal? salesSum;

        /// <summary>
        /// Protected, so code outside the class hierarchy builds instances only through the public
        /// constructors.
        /// </summary>
        protected EmployeePercentPayment()
        {
        }

        public EmployeePercentPayment(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize,
            TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, decimal? sum, string num,
            Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId, Guid? causeEventId, User cashier,
            AuthData auth, decimal? salesSum) : base(id, department, date, productSize, type, from, to, sum, num,
            documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth)
        {
            // Stored separately from the base sum; nothing here derives one value from the other.
            this.salesSum = salesSum;
        }

        public EmployeePercentPayment(Guid id, DateTime date, TransactionType type, AccountingTransactionPart from,
            AccountingTransactionPart to) : base(id, date, type, from, to)
        {
        }

        public decimal? SalesSum
        {
            get => this.salesSum;
            set => this.salesSum = value;
        }
    }
}
