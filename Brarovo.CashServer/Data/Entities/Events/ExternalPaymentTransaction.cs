/*
 * A card transaction record for external payment systems, stored in the FrontDataTransaction
 * table. Both constructors tag it with the event code "ExtT".
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.Events
{
    [Table("FrontDataTransaction")]
    sealed class ExternalPaymentTransaction : CardTransaction
    {
        /// <summary>
        /// This hides the base Code with its own value, which both constructors write to EventCode.
        /// </summary>
        internal new const string Code = "ExtT";

        public ExternalPaymentTransaction()
        {
            EventCode = Code;
        }

        public ExternalPaymentTransaction(DateTime date, IPaymentSystem paymentSystem, CardTransactionType type, Guid sessionId, decimal? sum)
            : base(date, paymentSystem, type, sessionId, sum)
        {
            EventCode = Code;
        }
    }
}
