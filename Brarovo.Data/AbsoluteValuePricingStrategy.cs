/*
 * A pricing strategy that carries one decimal amount, Delta, which the constructor sets and the
 * property can reassign; the class holds no logic of its own.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Сумма
    /// </summary>
    [DataClass("AbsoluteValuePricingStrategy")]
	public class AbsoluteValuePricingStrategy : PricingStrategy
	{
		[HasDefaultValue]
		private decimal delta;

		protected AbsoluteValuePricingStrategy(){}

		public AbsoluteValuePricingStrategy(decimal delta)
		{
			this.delta = delta;
		}

		public decimal Delta
		{
			get { return delta; }
			set { delta = value; }
		}
	}
}
