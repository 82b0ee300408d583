/*
 * Immutable ICardInfo implementation that stores three magnetic track strings and a secret exactly
 * as passed to its constructor, with no null checks.
 */
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services {
    public sealed class GeneralCard : ICardInfo {
        public string Track1 { get; }
        public string Track2 { get; }
        public string Track3 { get; }
        public string Secret { get; }

        public GeneralCard(string track1, string track2, string track3, string secret) {
            Track1 = track1;
            Track2 = track2;
            Track3 = track3;
            Secret = secret;
        }
    }
}
