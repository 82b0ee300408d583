using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Core.CardParser
{
    /// <summary>
    /// Reads a card to be bound as a substitution card: its track 2 is the card number, as for
    /// the employee's own card.
    /// </summary>
    public sealed class SubstitutionCardParser : BaseCardParser
    {
        public override string CardType => "substitution";

        /// <summary>
        /// Returns null for data with no track 2, so another parser can take it.
        /// </summary>
        public override ICardInfo Parse(MagnetTrackData trackData)
        {
            return string.IsNullOrEmpty(trackData.Track2) ? null : new SubstitutionCard(trackData.Track2);
        }
    }
}
