/*
 * Copies the three card track values and the secret from a card input result into the API dialog
 * result.
 */
extern alias IxteMexApiV9;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV9::IxteMex.Api.Data.View;

namespace IxteMex.Api.V9.Extensions {
  internal static class CardInputResultExtensions {
    public static CardInputDialogResult ToApi(this CardInputResult card) {
      return new CardInputDialogResult(card.Track1, card.Track2, card.Track3, card.Secret);
    }
  }
}
