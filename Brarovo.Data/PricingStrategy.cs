using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Base of the rules by which a price is made from a cost (percent, absolute value, rounding).
    /// </summary>
    [DataClass("PricingStrategy")]
    public abstract class PricingStrategy
    {
        protected PricingStrategy()
        {
        }
    }
}
