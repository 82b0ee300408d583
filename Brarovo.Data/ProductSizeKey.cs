/*
 * Identifies a product together with an optional size, as a ProductAwareKey that also implements
 * WithProductSize. The product-only constructor leaves the size null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Ключ по продукту и его размеру
    /// </summary>
    [DataClass("ProductSizeKey")]
    public class ProductSizeKey : ProductAwareKey, WithProductSize
    {
        /// <summary>
        /// Public for remote calls, as its message says. It leaves Product null even though that
        /// field is marked NotNullField.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ProductSizeKey()
        {
        }

        public ProductSizeKey(Product product, ProductSize productSize)
        {
            this.product = product;
            this.productSize = productSize;
        }

        public ProductSizeKey(Product product)
        {
            this.product = product;
        }
        
        [NotNullField]
        private Product product;
        public Product Product 
        {
            get { return product; }
            // A null value throws ArgumentNullException and leaves the field holding its previous
            // product.
            set 
            {
                if (ReferenceEquals(null, value))
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                product = value;
            }
        }

        private ProductSize productSize;
        public ProductSize ProductSize
        {
            get { return productSize; }
            set { productSize = value; }
        }
    }
}
