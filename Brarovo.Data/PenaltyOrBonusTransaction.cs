/*
 * Records a counteragent transaction that is tagged with a PenaltyOrBonusType. The long
 * constructor passes every accounting value to CounteragentTransaction and keeps the type. The
 * short one passes only the id, date, transaction type and the two parts.
 */
using System;
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PenaltyOrBonusTransaction")]
    public class PenaltyOrBonusTransaction : CounteragentTransaction
    {
        /// <summary>
        /// Set only by the long constructor or by the property, so after the short constructor it
        /// stays null until assigned.
        /// </summary>
        private PenaltyOrBonusType penaltyOrBonusType;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public PenaltyOrBonusTransaction()
        {
        }

        /// <summary>
        /// The sixteen base values must match CounteragentTransaction's constructor position by
        /// position; the penalty type comes last.
        /// </summary>
        public PenaltyOrBonusTransaction(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, decimal? sum, string num, Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId, Guid? causeEventId, User cashier, AuthData auth, PenaltyOrBonusType penaltyOrBonusType)
            : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth)
        {
            this.penaltyOrBonusType = penaltyOrBonusType;
        }

        public PenaltyOrBonusTransaction(Guid id, DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to)
            : base(id, date, type, from, to)
        {
        }

        public PenaltyOrBonusType PenaltyOrBonusType {
            get { return penaltyOrBonusType; }
            set { penaltyOrBonusType = value; }
        }
    }
}
