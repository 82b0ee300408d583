/*
 * A pricing strategy that wraps another strategy together with a rounding rule. Because
 * BaseStrategy is itself a PricingStrategy, rounding strategies can be nested. Both setters reject
 * null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("RoundingPricingStrategy")]
	public class RoundingPricingStrategy : PricingStrategy
	{
		[NotNullField]
		private PricingStrategy baseStrategy;
		[NotNullField]
		private RoundRule roundRule;

		protected RoundingPricingStrategy() {}

		public RoundingPricingStrategy(PricingStrategy baseStrategy, RoundRule roundRule)
		{
			this.baseStrategy = baseStrategy;
			this.roundRule = roundRule;
		}

		public PricingStrategy BaseStrategy
		{
			get { return baseStrategy; }
			set
			{
				// Throws ArgumentNullException on null and keeps the current base strategy.
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				baseStrategy = value;
			}
		}

		public RoundRule RoundRule
		{
			get { return roundRule; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				roundRule = value;
			}
		}
	}
}
