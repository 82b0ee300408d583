/*
 * Looks up discount cards either from magnetic track data, which returns generic card info, or by
 * number, which goes through a resolver type.
 */
using System.Xml.Serialization;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.CashServer.Services.EntityBuilders.Discounts;

namespace Brarovo.CashServer.Services.Data.Discounts
{
	public interface IDiscountCardProvider
	{
		ICardInfo GetCard(MagnetTrackData trackData);

		[EntityResolver(ResolverType = typeof(DiscountCardInfoResolver))]
		IDiscountCardInfo GetCardByNumber(string number);
	}
}
