/*
 * Parser that wraps all three tracks and the secret of any swipe into a general card, without any
 * lookup or null result.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Core.CardParser
{
	public sealed class GeneralCardParser : BaseCardParser
	{
		public override ICardInfo Parse(MagnetTrackData data)
		{
			return new GeneralCard(data.Track1, data.Track2, data.Track3, data.Secret);
		}

		public override string CardType => "general";
	}
}
