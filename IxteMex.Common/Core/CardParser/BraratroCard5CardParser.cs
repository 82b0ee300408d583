/*
 * Parser that turns a magnetic swipe into a guest card by searching the guest service on track 2.
 * It yields null when the service is unavailable or no guest matches.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Core.CardParser
{
	public sealed class BraratroCard5CardParser : BaseCardParser
	{
		public override ICardInfo Parse(MagnetTrackData trackData)
		{
			if (!Services.BraratroCard51.IsAvailable)
				return null;

			// Result blocks on the lookup task, so Parse waits synchronously for the service.
			var authorizeResult = Services.BraratroCard51.TryFindGuest(new AuthorizationData(trackData.Track2, SearchScope.CardTrack, false, false)).Result;
			if (authorizeResult == null)
				return null;

			return new BraratroCard5Card(authorizeResult.CardNumber, authorizeResult.UserData);
		}

		public override string CardType => "braratroCard5";
	}
}
