using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The product (and size, when the balance is per size) a front stop list balance is kept for.
    /// </summary>
    [DataClass("FrontBalancesKey")]
    public class FrontBalancesKey
    {
        private Guid productId;
        private Guid? productSizeId;

        /// <summary> Этот конструктор существует только для нужд RPC-инфраструктуры. </summary>
        protected FrontBalancesKey()
        {
        }

        public FrontBalancesKey(Guid productId, Guid? productSizeId)
        {
            this.productId = productId;
            this.productSizeId = productSizeId;
        }

        public Guid ProductId
        {
            get { return productId; }
        }

        /// <summary>
        /// Null when the balance applies to the product as a whole.
        /// </summary>
        public Guid? ProductSizeId
        {
            get { return productSizeId; }
        }
    }
}
