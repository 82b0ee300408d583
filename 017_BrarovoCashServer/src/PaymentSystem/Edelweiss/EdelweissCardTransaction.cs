/*
 * Records an Edelweiss card operation as a CardTransaction in the FrontDataTransaction table. It
 * holds the card plus the operation time and id that SetCompleted stores. WriteFields copies the
 * base fields, a fresh data card with the room number and the operation time into the Brarovo.Data
 * transaction that ConvertTo creates.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using EdelweissCard = Brarovo.CashServer.PaymentSystem.Edelweiss.Cards.EdelweissCard;

namespace Brarovo.CashServer.PaymentSystem.Edelweiss
{
	/// <summary>
	/// Транзакция по Эдельвейс карте
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
    public sealed class EdelweissCardTransaction : 
        CardTransaction, 
        IRmsCompatible<Brarovo.Data.EdelweissCardTransaction>
	{
		internal const string Code = "EdelCT";

        /// <summary>
        /// Starts as an empty card, so a transaction made by the parameterless constructor still
        /// has a card object; the full constructor replaces it.
        /// </summary>
        private readonly EdelweissCard card = new EdelweissCard();

	    /// <summary>
	    /// Both columns are nullable, so they stay null until SetCompleted assigns them.
	    /// </summary>
	    [Column(Name = "EdelweissOperationTime", DbType = "datetime", CanBeNull = true)]
	    public DateTime? EdOperationTime { get; set; }
        /// <summary>
        /// Код операции в Эдельвейс, можно использовать для сторнирования
        /// </summary>
        [Column(Name = "EdelweissOperationId", CanBeNull = true)]
        public int? OperationId { get; set; }

        public EdelweissCardTransaction()
        {
            EventCode = Code;
        }

        public EdelweissCardTransaction(DateTime date, IPaymentSystem paymentSystem, CardTransactionType type, 
            Guid sessionId,
			decimal? sum, EdelweissCard card) : base(date, paymentSystem, type, sessionId, sum)
		{
			this.card = card;
            EventCode = Code;
        }

        public void SetCompleted(DateTime aoperationTime, int? aoperationId)
        {
            EdOperationTime = aoperationTime;
            OperationId = aoperationId;
        }

		/// <summary>
		/// The cast throws InvalidCastException unless the destination is a
		/// Brarovo.Data.EdelweissCardTransaction, and the base fields are written first.
		/// </summary>
		protected override void WriteFields(BrarovoEvent destination)
		{
			base.WriteFields(destination);

			var result = (Brarovo.Data.EdelweissCardTransaction)destination;
			result.EdelweissCard = new Brarovo.Data.EdelweissCard(card.RoomNumber);
            result.EdelweissOperationTime = EdOperationTime;
		}

        Brarovo.Data.EdelweissCardTransaction IRmsCompatible<Brarovo.Data.EdelweissCardTransaction>.ConvertTo()
		{
			var result = new Brarovo.Data.EdelweissCardTransaction();
			WriteFields(result);
			return result;
		}
	}
}
