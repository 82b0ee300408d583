/*
 * Counteragent transaction linked to an incentive program. The full constructor forwards the
 * sixteen transaction arguments to CounteragentTransaction and stores the program. The short
 * constructor forwards only the id, date, type and both transaction parts. RevenueLevel has no
 * constructor parameter and is filled only through its setter.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("IncentivePayment"), PublicAPI]
    public class IncentivePayment : CounteragentTransaction
    {
        /// <summary>
        /// Null after the short constructor, and the setter also accepts null.
        /// </summary>
        private IncentiveProgram program;

        private decimal? revenueLevel;

        protected IncentivePayment()
        {
        }

        public IncentivePayment(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize,
            TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, decimal? sum, string num,
            Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId, Guid? causeEventId, User cashier,
            AuthData auth, IncentiveProgram program) : base(id, department, date, productSize, type, from, to, sum, num,
            documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth)
        {
            this.program = program;
        }

        public IncentivePayment(Guid id, DateTime date, TransactionType type, AccountingTransactionPart from,
            AccountingTransactionPart to) : base(id, date, type, from, to)
        {
        }

        public IncentiveProgram Program
        {
            get => this.program;
            set => this.program = value;
        }

        public decimal? RevenueLevel
        {
            get => this.revenueLevel;
            set => this.revenueLevel = value;
        }
    }
}
