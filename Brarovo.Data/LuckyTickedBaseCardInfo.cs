/*
 * Plain holder of card data: discount percent, card number, card secret string, bonus and discount
 * sums, client text and point rules. It has no logic, and values are set through properties after
 * the parameterless constructor.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("LuckyTickedBaseCardInfo")]
	public class LuckyTickedBaseCardInfo
	{
		public LuckyTickedBaseCardInfo()
		{
		}

		public decimal? DiscountPercent
		{
			get { return discountPercent; }
			set { discountPercent = value; }
		}
		
		public string CardNumber
		{
			get { return cardNumber; }
			set { cardNumber = value; }
		}

		public string CardSecret
		{
			get { return cardSecret; }
			set { cardSecret = value; }
		}

		public decimal? BonusSum
		{
			get { return bonusSum; }
			set { bonusSum = value; }
		}

		public decimal? DiscountSum
		{
			get { return discountSum; }
			set { discountSum = value; }
		}

		public string ClientInfo
		{
			get { return clientInfo; }
			set { clientInfo = value; }
		}

		public List<LuckyTicketPointRule> PointRules
		{
			get { return pointRules; }
			set { pointRules = value; }
		}

		/// <summary>
		/// Every field except pointRules starts non-null, with 0 for the percent and sums and empty
		/// text for the strings, so pointRules is the only member a fresh instance returns as null.
		/// </summary>
		[HasDefaultValue]
		private decimal? discountPercent = 0;
		
		[HasDefaultValue]
		private string cardNumber = "";
		
		[HasDefaultValue]
		private string cardSecret = "";
		
		[HasDefaultValue]
		private decimal? bonusSum = 0;
		
		[HasDefaultValue]
		private decimal? discountSum = 0;
		
		[HasDefaultValue]
		private string clientInfo = "";
		private List<LuckyTicketPointRule> pointRules;
	}
}
