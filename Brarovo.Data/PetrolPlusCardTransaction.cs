/*
 * Card transaction type with no fields of its own. The two public constructors forward their
 * arguments unchanged to CardTransaction and the protected one is empty, so the class differs from
 * its base only in type and in its DataClass name.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PetrolPlusCardTransaction")]
    public class PetrolPlusCardTransaction : CardTransaction
    {
        protected PetrolPlusCardTransaction()
        { }

        public PetrolPlusCardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem,
            CardTransactionType type, decimal? sum, bool? executed, bool? accepted, bool? verified,
            Guid? originalTransactionId)
            : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
        {
        }

        public PetrolPlusCardTransaction(Guid id, DateTime date) : base(id, date)
        { }
    }
}
