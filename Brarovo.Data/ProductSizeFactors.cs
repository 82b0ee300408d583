using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Справка по коэффициентам веса для размеров блюда
    /// </summary>
    [DataClass("ProductSizeFactors")]
    public class ProductSizeFactors
    {
        /// <summary>
        /// Маппинг размера блюда в пары "вес, коэффициент", для этого размера.
        /// </summary>
        public Dictionary<ProductSize, Dictionary<decimal, decimal>> Factors
        {
            get { return factors; }
        }

        /// <summary>
        /// Readonly and never null. Inner dictionaries are not created on demand, so reading a size
        /// with no entry through the indexer throws KeyNotFoundException.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<ProductSize, Dictionary<decimal, decimal>> factors =
            new Dictionary<ProductSize, Dictionary<decimal, decimal>>();
    }
}
