/*
 * Records an Epitome card operation in FrontDataTransaction under event code
 * EpitomeCardTransaction.Code, adding an account-number card, an operation time and a cheque
 * number to the base fields. SetCompleted assigns the completion data and then saves the
 * transaction through the ILocalTransactionManager resolved from the DI container. ConvertTo
 * creates an RMS EpitomeCardTransaction and lets WriteFields copy the base fields, the card, the
 * operation time and the cheque number.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.PaymentSystem.Epitome.Cards;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.EventTransactions;

namespace Brarovo.CashServer.PaymentSystem.Epitome
{
    [Table(Name = "FrontDataTransaction")]
    public sealed class EpitomeCardTransaction : CardTransaction, IRmsCompatible<Brarovo.Data.EpitomeCardTransaction>
    {
        internal const string Code = "EpitomeCT";

        /// <summary>
        /// The empty default keeps card non-null when the parameterless constructor is used; a null
        /// passed to the full constructor would make WriteFields throw.
        /// </summary>
        readonly EpitomeCard card = new EpitomeCard();

        [Column("EpitomeOperationTime", DbType = "datetime", CanBeNull = true)]
        public DateTime? EpOperationTime
        {
            get;
            set;
        }

        /// <summary>
        /// The property is ChequeNumber but the column is EpitomeCheckNumber, a nullable string of
        /// up to 4000 characters.
        /// </summary>
        [Column("EpitomeCheckNumber", DbType = "nvarchar(4000)", CanBeNull = true)]
        public string ChequeNumber
        {
            get;
            set;
        }

        public EpitomeCardTransaction()
        {
            EventCode = Code;
        }

        public EpitomeCardTransaction(
            DateTime date, 
            IPaymentSystem paymentSystem, 
            Brarovo.Data.CardTransactionType type, 
            Guid sessionId, 
            decimal? sum, 
            EpitomeCard card)
            : base(date, paymentSystem, type, sessionId, sum)
        {
            this.card = card;
            EventCode = Code;
        }

        public void SetCompleted(DateTime operationTime, string chequeNumber)
        {
            // Values are assigned before SaveTransaction so the saved record includes them.
            EpOperationTime = operationTime;
            ChequeNumber = chequeNumber;
            Brarovo.Framework.Common.DependencyInjection.DiHelper.Container.Resolve<Brarovo.CashServer.Data.Entities.Events.Transactions.ILocalTransactionManager>().SaveTransaction(this);
        }

        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);
            // The cast requires the destination to be an RMS EpitomeCardTransaction and throws
            // InvalidCastException otherwise.
            var castedDestination = (Brarovo.Data.EpitomeCardTransaction)destination;
            castedDestination.EpitomeCard = new Brarovo.Data.EpitomeCard(card.AccountNumber);
            castedDestination.EpitomeOperationTime = EpOperationTime;
            castedDestination.ChequeNumber = ChequeNumber;
        }

        Brarovo.Data.EpitomeCardTransaction IRmsCompatible<Brarovo.Data.EpitomeCardTransaction>.ConvertTo()
        {
            // Creating the specific RMS type here is what lets the cast in WriteFields succeed.
            var destination = new Brarovo.Data.EpitomeCardTransaction();
            WriteFields(destination);
            return destination;
        }
    }
}
