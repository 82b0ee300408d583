/*
 * Card parser for discount cards that asks each discount-card provider from the discounts service
 * for the swiped card.
 */
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Core.CardParser
{
	public sealed class DiscountCardParser : AsyncCardParser
	{
		public override string CardType => "discount";

		public override string ParseMessage => DiscountCardLocalResources.CardParsing;

		public override ICardInfo Parse(MagnetTrackData trackData)
		{
			// Select is lazy, so providers are queried in order only until one returns a card; the
			// result is null if none does.
			return Services.Discounts.GetDiscountCardProviders()
				.Select(driver => driver.GetCard(trackData))
				.FirstOrDefault(card => card != null);
		}
	}
}
