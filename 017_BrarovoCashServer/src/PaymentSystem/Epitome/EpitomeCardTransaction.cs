/*
 * Records an Epitome card operation as a CardTransaction in the FrontDataTransaction table. It
 * holds the card plus the operation time and cheque number that SetCompleted stores. WriteFields
 * copies the base fields, a fresh data card built from the account number, the operation time and
 * the cheque number into the Brarovo.Data transaction that ConvertTo creates.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using EpitomeCard = Brarovo.CashServer.PaymentSystem.Epitome.Cards.EpitomeCard;

namespace Brarovo.CashServer.PaymentSystem.Epitome
{
    /// <summary>
    /// Транзакция по Эпитом карте
    /// </summary>
    [Table(Name = "FrontDataTransaction")]
    public sealed class EpitomeCardTransaction : CardTransaction, IRmsCompatible<Brarovo.Data.EpitomeCardTransaction>
    {
        internal const string Code = "EpitomeCT";

        /// <summary>
        /// Starts as an empty card, so a transaction made by the parameterless constructor still
        /// has one; the full constructor replaces it.
        /// </summary>
        private readonly EpitomeCard card = new EpitomeCard();

        [Column(Name = "EpitomeOperationTime", DbType = "datetime", CanBeNull = true)]
        public DateTime? EpOperationTime { get; set; }

        /// <summary>
        /// Stored as nvarchar(4000), so the cheque number is kept as text.
        /// </summary>
        [Column(Name = "EpitomeCheckNumber", DbType = "nvarchar(4000)", CanBeNull = true)]
        public string ChequeNumber { get; set; }

        public EpitomeCardTransaction()
        {
            EventCode = Code;
        }

        public EpitomeCardTransaction(DateTime date, IPaymentSystem paymentSystem, CardTransactionType type, Guid sessionId,
            decimal? sum, EpitomeCard card) : base(date, paymentSystem, type, sessionId, sum)
        {
            this.card = card;
            EventCode = Code;
        }

        public void SetCompleted(DateTime operationTime, string chequeNumber)
        {
            EpOperationTime = operationTime;
            ChequeNumber = chequeNumber;
        }

        /// <summary>
        /// The cast throws unless the destination is a Brarovo.Data.EpitomeCardTransaction, and the
        /// base fields go first.
        /// </summary>
        protected override void WriteFields(BrarovoEvent destination)
        {
            base.WriteFields(destination);

            var result = (Brarovo.Data.EpitomeCardTransaction)destination;
            result.EpitomeCard = new Brarovo.Data.EpitomeCard(card.AccountNumber);
            result.EpitomeOperationTime = EpOperationTime;
            result.ChequeNumber = ChequeNumber;
        }

        Brarovo.Data.EpitomeCardTransaction IRmsCompatible<Brarovo.Data.EpitomeCardTransaction>.ConvertTo()
        {
            var result = new Brarovo.Data.EpitomeCardTransaction();
            WriteFields(result);
            return result;
        }
    }
}
