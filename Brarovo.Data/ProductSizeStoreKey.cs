/*
 * A key for changes in the amount of a sized product, optionally at a store, carrying an amount
 * factor alongside the product and size. Product is required, and its setter refuses null. Store
 * and size are optional, and the two-argument constructor leaves both null while still taking the
 * factor.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Ключ для операций изменения количества товара/оборотной тары при продукции размерного товара
    /// </summary>
    [DataClass("ProductSizeStoreKey")]
    public class ProductSizeStoreKey : ProductAwareKey
    {
        protected ProductSizeStoreKey(){}

        public ProductSizeStoreKey(Store store, Product product, ProductSize productSize, decimal amountFactor)
        {
            this.store = store;
            this.product = product;
            this.productSize = productSize;
            this.amountFactor = amountFactor;
        }

        public ProductSizeStoreKey(Product product, decimal amountFactor)
        {
            this.product = product;
            this.amountFactor = amountFactor;
        }

        private Store store;
        public Store Store
        {
            get { return store; }
            set { store = value; }
        }

        [NotNullField]
        private Product product;

        public Product Product
        {
            get { return product; }
            // Throws ArgumentNullException on null and leaves the previous product in place.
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

        /// <summary>
        /// Reads 0 after the protected constructor. Both public constructors require a value for
        /// it.
        /// </summary>
        [HasDefaultValue]
        private decimal amountFactor;

        public decimal AmountFactor
        {
            get { return amountFactor; }
            set { amountFactor = value; }
        }
    }
}
