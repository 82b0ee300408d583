/*
 * An input result that holds a card's secret and three track strings, copied from a GeneralCard
 * when it is constructed.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Api
{
    public sealed class CardInputResult : IInputResult
    {
        public CardInputResult(GeneralCard card)
        {
            // A null card is refused before any of its four fields are read.
            if (card == null)
            {
                throw new ArgumentNullException(nameof(card));
            }

            Secret = card.Secret;
            Track1 = card.Track1;
            Track2 = card.Track2;
            Track3 = card.Track3;
        }

        public string Secret { get; }

        public string Track1 { get; }

        public string Track2 { get; }

        public string Track3 { get; }
    }
}
