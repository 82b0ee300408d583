/*
 * Card transaction that adds an Edelweiss card and an optional operation time to the shared fields
 * kept by CardTransaction.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EdelweissCardTransaction")]
    public class EdelweissCardTransaction : CardTransaction
    {
        #region Fields
        private EdelweissCard edelweissCard;
        /// <summary>
        /// Nullable, so a transaction can be stored without an operation time.
        /// </summary>
        private DateTime? edelweissOperationTime;
        #endregion

        /// <summary>
        /// Leaves every field at its default; the Obsolete attribute makes the compiler warn any C#
        /// caller.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EdelweissCardTransaction()
        { }

        /// <summary>
        /// Hands the ten shared values to the base constructor, which runs first, then stores the
        /// card and the operation time.
        /// </summary>
        public EdelweissCardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type, 
            decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId, EdelweissCard edelweissCard,
            DateTime? edelweissOperationTime)
            : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
        {
            this.edelweissCard = edelweissCard;
            this.edelweissOperationTime = edelweissOperationTime;
        }

        /// <summary>
        /// Sets only id and date through the base; the card and operation time stay null until they
        /// are assigned through the properties.
        /// </summary>
        public EdelweissCardTransaction(Guid id, DateTime date) : base(id, date) { }

        #region Properties
        public EdelweissCard EdelweissCard
        {
            get { return edelweissCard; }
            set { edelweissCard = value; }
        }

        public DateTime? EdelweissOperationTime
        {
            get { return edelweissOperationTime; }
            set { edelweissOperationTime = value; }
        }        
        #endregion
    }
}
