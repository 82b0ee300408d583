/*
 * Pair of a nullable amount and a nullable sum for one price-list cell; the public constructor
 * stores both as given, and the protected one leaves both null.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Атрибуты ячейки прайс-листа: количество и сумма.
    /// </summary>
    [DataClass("ProductValue")]
    public class ProductValue
    {
        /// <summary>
        /// Null here is distinct from zero; nothing in this class converts one into the other.
        /// </summary>
        private decimal? amount;
        private decimal? sum;

        protected ProductValue()
        {
        }

        public ProductValue(decimal? amount, decimal? sum)
        {
            this.amount = amount;
            this.sum = sum;
        }

        public decimal? Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        public decimal? Sum
        {
            get { return sum; }
            set { sum = value; }
        }
    }
}
