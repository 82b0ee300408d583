/*
 * Copies the three card tracks and the secret from a cash-server card input into the API dialog
 * result.
 */
extern alias IxteMexApiV7;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV7::IxteMex.Api.Data.View;

namespace IxteMex.Api.V7.Extensions
{
	internal static class CardInputResultExtensions
	{
		public static CardInputDialogResult ToApi(this CardInputResult card)
		{
			return new CardInputDialogResult(card.Track1, card.Track2, card.Track3, card.Secret);
		}
	}
}
