/*
 * A record of six decimal pricing figures: total price, net cost, markup, Nds, and the markup and
 * Nds percentages. Each property is stored on its own, and nothing here derives one figure from
 * another.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Ценообразование
    /// </summary>
    [DataClass("PricingInfo")]
	public class PricingInfo
	{
		/// <summary>
		/// No constructor is declared, so C# supplies a public parameterless one and every figure
		/// starts at zero.
		/// </summary>
		[HasDefaultValue]
		private decimal totalPrice;
		[HasDefaultValue]
		private decimal netCost;
		[HasDefaultValue]
		private decimal markup;
		[HasDefaultValue]
		private decimal nds;
		[HasDefaultValue]
		private decimal markupPercent;
		[HasDefaultValue]
		private decimal ndsPercent;

		public decimal TotalPrice
		{
			get { return totalPrice; }
			set { totalPrice = value; }
		}

		public decimal NetCost
		{
			get { return netCost; }
			set { netCost = value; }
		}

		public decimal Markup
		{
			get { return markup; }
			set { markup = value; }
		}

		public decimal Nds
		{
			get { return nds; }
			set { nds = value; }
		}

		public decimal MarkupPercent
		{
			get { return markupPercent; }
			set { markupPercent = value; }
		}

		public decimal NdsPercent
		{
			get { return ndsPercent; }
			set { ndsPercent = value; }
		}
	}
}
