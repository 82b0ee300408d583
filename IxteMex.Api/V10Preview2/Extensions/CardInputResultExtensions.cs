/*
 * Copies the three card tracks and the secret from a service card input result into the API card
 * input dialog result, in that order.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class CardInputResultExtensions
  {
    public static CardInputDialogResult ToApi(this Brarovo.CashServer.Services.Api.CardInputResult card)
    {
      return new CardInputDialogResult(card.Track1, card.Track2, card.Track3, card.Secret);
    }
  }
}
