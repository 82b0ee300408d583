/*
 * Describes one row of a menu template price table: a row number, a product with an optional size,
 * a nullable base-category price and a map of prices per client price category.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("MenuTemplateItem")]
    public class MenuTemplateItem
    {
        private int num;
        public int Num
        {
            get { return this.num; }
            set { this.num = value; }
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

        private Decimal? priceForBaseCategory;
        public Decimal? PriceForBaseCategory
        {
            get { return this.priceForBaseCategory; }
            set { this.priceForBaseCategory = value; }
        }

        /// <summary>
        /// Null until assigned, since neither constructor creates it. Its values are non-nullable
        /// decimals, unlike PriceForBaseCategory, so a category either has a price entry or is
        /// absent from the map.
        /// </summary>
        private Dictionary<ClientPriceCategory, Decimal> pricesForCategories;
        public Dictionary<ClientPriceCategory, Decimal> PricesForCategories
        {
            get { return this.pricesForCategories; }
            set { this.pricesForCategories = value; }
        }

        /// <summary>
        /// Public, unlike the protected parameterless constructors of the other classes here; it
        /// leaves num at 0 and every reference null.
        /// </summary>
        public MenuTemplateItem()
        {
        }

        public MenuTemplateItem(int num, Product product, ProductSize productSize, decimal? priceForBaseCategory)
        {
            this.num = num;
            this.product = product;
            this.productSize = productSize;
            this.priceForBaseCategory = priceForBaseCategory;
        }
    }
}
