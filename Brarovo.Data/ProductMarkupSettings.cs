/*
 * Wraps a single markup percentage for a product. The public constructor sets it, and the
 * protected one leaves it at zero.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Продуктовый уровень накрутки
    /// </summary>
    [DataClass("ProductMarkupSettings")]
    public class ProductMarkupSettings
    {
        protected ProductMarkupSettings()
        {
        }

        public ProductMarkupSettings(decimal markupPercent)
        {
            this.markupPercent = markupPercent;
        }

        /// <summary>
        /// If it is never set, it reads 0, the decimal default.
        /// </summary>
        [HasDefaultValue] private decimal markupPercent;

        public decimal MarkupPercent
        {
            get { return markupPercent; }
            set { markupPercent = value; }
        }
    }
}
