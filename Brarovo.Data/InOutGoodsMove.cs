/*
 * Wraps one per-product map of InOutItem figures. The dictionary is created empty and never
 * replaced; callers fill it through InOutProducts, and keys are matched by Product's equality.
 */
using System.Collections.Generic;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("InOutGoodsMove")]
    public class InOutGoodsMove
    {
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private readonly System.Collections.Generic.Dictionary<Product, InOutItem> inOutProducts = new System.Collections.Generic.Dictionary<Product, InOutItem>();

        public InOutGoodsMove()
        {
        }

        public System.Collections.Generic.Dictionary<Product, InOutItem> InOutProducts
        {
            get
            {
                return inOutProducts;
            }
        }
    }
}
