/*
 * Copies the three card track strings and the secret from a cash-server card input result into the
 * API dialog result, field for field.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal static class CardInputResultExtensions
	{
		public static CardInputDialogResult ToApi(this CardInputResult card)
		{
			return new CardInputDialogResult(card.Track1, card.Track2, card.Track3, card.Secret);
		}
	}
}
