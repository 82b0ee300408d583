/*
 * A key mapping a dish's size to a combo dish's size within a combo group, as a ProductAwareKey
 * that also implements WithProductSize. Product is required, and its setter enforces that. The
 * other three links are optional, and the product-only constructor leaves them null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Ключ мапинга соответствующей размерной группы из размера блюда в размер комбо-блюда
    /// </summary>
    [DataClass("ProductSizeComboKey")]
    public class ProductSizeComboKey : ProductAwareKey, WithProductSize
    {
        protected ProductSizeComboKey(){}

        public ProductSizeComboKey(Product product, ProductSize productSize, ProductSize comboSize, ComboGroup comboGroup)
        {
            this.product = product;
            this.productSize = productSize;
            this.comboSize = comboSize;
            this.comboGroup = comboGroup;
        }

        public ProductSizeComboKey(Product product)
        {
            this.product = product;
        }
        
        [NotNullField]
        private Product product;
        public Product Product 
        {
            get { return product; }
            // Throws ArgumentNullException on null before writing, so the field's NotNullField
            // mark holds for every assignment made through this property.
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
        /// The target size in the combo. It is null when the key is built with the product-only
        /// constructor.
        /// </summary>
        private ProductSize comboSize;
        public ProductSize ComboSize
        {
            get { return comboSize; }
            set { comboSize = value; }
        }

        private ComboGroup comboGroup;
        public ComboGroup ComboGroup
        {
            get { return comboGroup; }
            set { comboGroup = value; }
        }
    }
}
