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
		Plugin = 2
	}
}
