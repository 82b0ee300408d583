using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data.Collections;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data.Annotations;

namespace Brarovo.Data {
    /// <summary>
    /// Суммы скидок по различным типам.
    /// </summary>
    [DataClass("DiscountSums")]
    public class DiscountSums {
        /// <summary>
        /// Суммы скидок/наценок по различным типам.
        /// </summary>
		[NotNullField]
		[HasDefaultValue]
        private readonly Dictionary<DiscountType, decimal> sums = new Dictionary<DiscountType, decimal>();

        /// <summary>
        /// Sums starts as an empty dictionary, never null.
        /// </summary>
        public DiscountSums() { }

        /// <summary>
        /// Суммы скидок/наценок по различным типам.
        /// </summary>
        public Dictionary<DiscountType, decimal> Sums {
            // There is no setter, so callers change the contents in place; a missing DiscountType
            // key throws on the indexer instead of giving zero.
            get { return sums; }
        }
    }
}
