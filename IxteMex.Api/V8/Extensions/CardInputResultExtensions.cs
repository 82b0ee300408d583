/*
 * Copies the three card track strings and the secret from a card input result into the V8 API
 * dialog result.
 */
extern alias IxteMexApiV8;
using Brarovo.CashServer.Services.Api;
using CardInputDialogResult = IxteMexApiV8::IxteMex.Api.Data.View.CardInputDialogResult;

namespace IxteMex.Api.V8.Extensions
{
    internal static class CardInputResultExtensions
    {
        public static CardInputDialogResult ToApi(this CardInputResult card)
        {
            // There is no null check, so a null card throws NullReferenceException here.
            return new CardInputDialogResult(card.Track1, card.Track2, card.Track3, card.Secret);
        }
    }
}
