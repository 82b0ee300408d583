/*
 * Copies the three track values and the secret from a card input result into the API dialog
 * result.
 */
using Brarovo.CashServer.Services.Api;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.V8Preview7.Extensions {
    internal static class CardInputResultExtensions {
        public static CardInputDialogResult ToApi(this CardInputResult card) {
            return new CardInputDialogResult(card.Track1, card.Track2, card.Track3, card.Secret);
        }
    }
}
