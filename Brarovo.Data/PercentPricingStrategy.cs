/*
 * A pricing strategy that carries a single decimal percent; the constructor stores it through the
 * Percent setter, which has no checks.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("PercentPricingStrategy")]
	public class PercentPricingStrategy : PricingStrategy
	{
		[HasDefaultValue]
		private decimal percent;

		protected PercentPricingStrategy(){}
		public PercentPricingStrategy(decimal percent) {
			Percent = percent;
		}

		public decimal Percent
		{
			get { return percent; }
			set { percent = value; }
		}
	}
}
