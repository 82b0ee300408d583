/*
 * Describes one item as a product, an optional size and a nullable price; the constructor sets all
 * three, and the plain setters accept any value, including null.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("MenuOrderItem")]
    public class MenuOrderItem
    {
        protected MenuOrderItem()
        {
        }

        public MenuOrderItem(Product product, ProductSize productSize, decimal? price)
        {
            this.product = product;
            this.productSize = productSize;
            this.price = price;
        }

        private Product product;
        public Product Product
        {
            get { return this.product; }
            set { this.product = value; }
        }

        private ProductSize productSize;
        public ProductSize ProductSize
        {
            get { return this.productSize; }
            set { this.productSize = value; }
        }

        /// <summary>
        /// Nullable decimal, so an item can exist with no price at all, which differs from a price
        /// of zero.
        /// </summary>
        private decimal? price;
        public decimal? Price
        {
            get { return this.price; }
            set { this.price = value; }
        }
    }
}
