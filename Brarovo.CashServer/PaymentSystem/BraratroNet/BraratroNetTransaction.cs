/*
 * Represents a card transaction stored in the FrontDataTransaction table that also carries a card
 * external id. Both constructors stamp it with the event code "INT". ConvertTo creates the
 * data-model transaction and fills it through WriteFields, where the base class writes the common
 * fields first and this class then adds the card id and an empty OperationId.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using System;
using RmsTransaction = Brarovo.Data.BraratroNetTransaction;
using BrarovoEvent = Brarovo.CashServer.Data.BrarovoEvent;
using CardTransaction = Brarovo.CashServer.Data.CardTransaction;

namespace Brarovo.CashServer.PaymentSystem.BraratroNet
{
    /// <inheritdoc cref="CardTransaction" />
    /// <inheritdoc cref="IRmsCompatible{T}" />
    [Table("FrontDataTransaction")]
    public sealed class BraratroNetTransaction : CardTransaction, IRmsCompatible<RmsTransaction>
    {
        internal const string Code = "INT";

        private readonly string cardExternalId;
        
        /// <inheritdoc />
        public BraratroNetTransaction()
        {
            // The code is set here as well, so instances made by the parameterless constructor
            // carry it too.
            EventCode = Code;
        }

        /// <inheritdoc />
        public BraratroNetTransaction(
            DateTime date, 
            IPaymentSystem paymentSystem, 
            CardTransactionType type, 
            Guid? sessionId, 
            decimal? sum,
            string cardExternalId) :
                base(date, paymentSystem, type, sessionId, sum)
        {
            this.cardExternalId = cardExternalId;
            EventCode = Code;
        }

        RmsTransaction IRmsCompatible<RmsTransaction>.ConvertTo()
        {
            var result = new RmsTransaction();
            WriteFields(result);

            return result;
        }

        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);

            // The cast assumes the destination is the data-model BraratroNetTransaction, which
            // ConvertTo supplies; any other BrarovoEvent throws InvalidCastException.
            var c = (RmsTransaction) destination;
            c.CardExternalId = cardExternalId;
            c.OperationId = Guid.Empty;
        }

        public override string ToString()
        {
            // The doubled braces print literal braces, giving text such as
            // "{BraratroNetTransaction: Date=…, Type=…, Sum=…, CardExternalId=…}".
            return string.Format(
                    "{{{0}: Date={1}, Type={2}, Sum={3}, CardExternalId={4}}}",
                    GetType().Name, Date, Type,
                    Sum, cardExternalId);
        }
    }
}
