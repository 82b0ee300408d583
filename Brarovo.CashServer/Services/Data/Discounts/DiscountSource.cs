using System.Xml.Serialization;

namespace Brarovo.CashServer.Services.Data.Discounts
{
	/// <summary> Источник скидки </summary>
	public enum DiscountSource
	{
		/// <summary>
		/// Values are fixed explicitly to keep stored data stable.
		/// </summary>
		User = 0,
		Auto = 1,
		Plugin = 2,
		// The source API V7 names for a discount applied by a discount card's number.
		Card = 3,
		// Sources the report templates' converter (005 Reports EnumConverters) names.
		Webpages = 4,
		BonusCard = 5,
		AccumulativeCard = 6
	}
}
