/*
 * Pairs a product with an optional container id. The class defines no Equals or GetHashCode, so as
 * a dictionary or set key two instances match only when they are the same object.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ProductContainerKey")]
    public class ProductContainerKey
    {
        private Product product;
        private Guid? containerId;

        protected ProductContainerKey()
        {
        }

        public ProductContainerKey(Product product, Guid? containerId)
        {
            this.product = product;
            this.containerId = containerId;
        }

        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        public Guid? ContainerId
        {
            get { return containerId; }
            set { containerId = value; }
        }
    }
}
