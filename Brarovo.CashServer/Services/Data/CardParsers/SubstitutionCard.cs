using System;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Data.CardParsers
{
    /// <summary>
    /// A swiped card read for binding as an employee's substitution card.
    /// </summary>
    public sealed class SubstitutionCard : ICardInfo
    {
        public SubstitutionCard(string card)
        {
            Card = card ?? throw new ArgumentNullException(nameof(card));
        }

        /// <summary>The card number (track 2), as stored for the employee.</summary>
        public string Card { get; }
    }
}
