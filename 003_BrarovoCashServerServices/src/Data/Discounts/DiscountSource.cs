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
		// Sources the report templates' converter (005 Reports EnumConverters) names.
		Webpages = 3,
		BonusCard = 4,
		AccumulativeCard = 5
	}
}
