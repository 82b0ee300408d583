/*
 * Turns a card-input result into the API dialog result by passing along all three tracks and the
 * secret.
 */
using Brarovo.CashServer.Services.Api;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static class CardInputResultExtensions
    {
        public static IxteMex.Api.Data.View.CardInputDialogResult ToApi(this CardInputResult card)
        {
            return new IxteMex.Api.Data.View.CardInputDialogResult(card.Track1, card.Track2, card.Track3, card.Secret);
        }
    }
}
