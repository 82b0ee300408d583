/*
 * Records an Edelweiss card operation in FrontDataTransaction under event code
 * EdelweissCardTransaction.Code, adding a room-number card, an operation time and an operation id
 * to the base fields. SetCompleted stores the completion data and then saves the transaction
 * through the ILocalTransactionManager resolved from the DI container. ConvertTo fills a new RMS
 * EdelweissCardTransaction through WriteFields.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.PaymentSystem.Edelweiss.Cards;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.EventTransactions;

namespace Brarovo.CashServer.PaymentSystem.Edelweiss
{
    [Table(Name = "FrontDataTransaction")]
    public sealed class EdelweissCardTransaction : CardTransaction, IRmsCompatible<Brarovo.Data.EdelweissCardTransaction>
    {
        internal const string Code = "EdelCT";

        /// <summary>
        /// The empty default keeps card non-null for the parameterless constructor; the full
        /// constructor overwrites it with whatever is passed, and a null there makes WriteFields
        /// throw when it reads RoomNumber.
        /// </summary>
        readonly EdelweissCard card = new EdelweissCard();

        /// <summary>
        /// The database column names differ from the property names; the Column attributes carry
        /// the mapping.
        /// </summary>
        [Column("EdelweissOperationTime", DbType = "datetime", CanBeNull = true)]
        public DateTime? EdOperationTime
        {
            get;
            set;
        }

        [Column("EdelweissOperationId", CanBeNull = true)]
        public int? OperationId
        {
            get;
            set;
        }

        public EdelweissCardTransaction()
        {
            EventCode = Code;
        }

        public EdelweissCardTransaction(
            DateTime date,
            IPaymentSystem paymentSystem,
            Brarovo.Data.CardTransactionType type,
            Guid sessionId,
            decimal? sum,
            EdelweissCard card)
            : base(date, paymentSystem, type, sessionId, sum)
        {
            this.card = card;
            EventCode = Code;
        }

        public void SetCompleted(DateTime aoperationTime, int? aoperationId)
        {
            // Both properties are set before SaveTransaction so the save sees the completed
            // values.
            EdOperationTime = aoperationTime;
            OperationId = aoperationId;
            Brarovo.Framework.Common.DependencyInjection.DiHelper.Container.Resolve<Brarovo.CashServer.Data.Entities.Events.Transactions.ILocalTransactionManager>().SaveTransaction(this);
        }

        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);
            // Throws InvalidCastException if the destination is any other event type; ConvertTo
            // supplies the matching one.
            var castedDestination = (Brarovo.Data.EdelweissCardTransaction) destination;
            // A new RMS card is built from the room number rather than reusing this object's card.
            castedDestination.EdelweissCard = new Brarovo.Data.EdelweissCard(card.RoomNumber);
            castedDestination.EdelweissOperationTime = EdOperationTime;
        }

        Brarovo.Data.EdelweissCardTransaction IRmsCompatible<Brarovo.Data.EdelweissCardTransaction>.ConvertTo()
        {
            var destination = new Brarovo.Data.EdelweissCardTransaction();
            WriteFields(destination);
            return destination;
        }
    }
}
