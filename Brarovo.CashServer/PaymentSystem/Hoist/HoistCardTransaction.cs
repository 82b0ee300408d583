/*
 * A card transaction that adds a hoist card and an operation time to the base transaction fields.
 * Conversion creates an empty Brarovo.Data.HoistCardTransaction and fills it through WriteFields.
 * The base class writes its own fields first, then this class adds the card and the time.
 */
using System;

using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Data.Attributes;
using CardTransactionType = Brarovo.Data.CardTransactionType;
using HoistCard = Brarovo.CashServer.PaymentSystem.Hoist.HoistCard;
using BrarovoEvent = Brarovo.Data.BrarovoEvent;

namespace Brarovo.CashServer.PaymentSystem.Hoist
{
    public sealed class HoistCardTransaction : Data.CardTransaction, IRmsCompatible<Brarovo.Data.HoistCardTransaction>
    {
        /// <summary>
        /// The initializer gives the parameterless constructor an empty-room card. The full
        /// constructor replaces it with whatever card it is passed.
        /// </summary>
        private readonly HoistCard card = new HoistCard();
        /// <summary>
        /// Stays null for the parameterless constructor.
        /// </summary>
        private readonly DateTime? operationTime;

        public HoistCardTransaction()
        {
        }

        public HoistCardTransaction(DateTime date, IPaymentSystem paymentSystem, CardTransactionType type, Guid sessionId, decimal? sum, HoistCard card)
            : base(date, paymentSystem, type, sessionId, sum)
        {
            this.card = card;
            // The same date goes to the base class and to the operation time.
            this.operationTime = date;
        }

        protected override void WriteFields(BrarovoEvent destination)
        {
            base.WriteFields(destination);
            // The cast throws InvalidCastException unless the destination is a
            // Brarovo.Data.HoistCardTransaction. ConvertTo always passes one.
            var details = (Brarovo.Data.HoistCardTransaction)destination;
            details.HoistCard = card.NullSafeConvertTo();
            details.HoistOperationTime = operationTime;
        }

        Brarovo.Data.HoistCardTransaction IRmsCompatible<Brarovo.Data.HoistCardTransaction>.ConvertTo()
        {
            var cardTransaction = new Brarovo.Data.HoistCardTransaction();
            this.WriteFields(cardTransaction);
            return cardTransaction;
        }
    }
}
