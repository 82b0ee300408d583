/*
 * Holds one menu change entry that ties a product and a department to an optional size, combo size
 * and combo group, an included flag and an optional price. Product and Department are treated as
 * required: their setters reject null, while every other property accepts any value.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    [DataClass("MenuChangeField")]
    public class MenuChangeField
    {
        protected MenuChangeField()
        {
        }

        public MenuChangeField(Product product, ProductSize productSize, ProductSize comboSize, ComboGroup comboGroup, DepartmentEntity department, bool included, Decimal? price)
        {
            this.product = product;
            this.productSize = productSize;
            this.comboSize = comboSize;
            this.comboGroup = comboGroup;
            this.department = department;
            this.included = included;
            this.price = price;
        }


        /// <summary>
        /// Short form that sets only the two required values; ProductSize, ComboSize and ComboGroup
        /// stay null, Included stays false and Price stays null.
        /// </summary>
        public MenuChangeField(Product product, DepartmentEntity department)
        {
            this.product = product;
            this.department = department;
        }

        /// <summary>
        /// The null check lives only in the setter; both constructors write this field directly, so
        /// the guard applies to later assignments through Product.
        /// </summary>
        [NotNullField]
        private Product product;
        public Product Product
        {
            get { return this.product; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", @"Unable to assign null to property marked as NotNull");
                }
                this.product = value;
            }
        }

        private ProductSize productSize;
        public ProductSize ProductSize
        {
            get { return this.productSize; }
            set { this.productSize = value; }
        }

        private ProductSize comboSize;
        public ProductSize ComboSize
        {
            get { return this.comboSize; }
            set { this.comboSize = value; }
        }

        private ComboGroup comboGroup;
        public ComboGroup ComboGroup
        {
            get { return this.comboGroup; }
            set { this.comboGroup = value; }
        }

        /// <summary>
        /// Guarded like Product: assigning null through Department throws ArgumentNullException,
        /// while the constructors assign the field without that check.
        /// </summary>
        [NotNullField]
        private DepartmentEntity department;
        public DepartmentEntity Department
        {
            get { return this.department; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", @"Unable to assign null to property marked as NotNull");
                }
                this.department = value;
            }
        }

        private bool included;
        public bool Included
        {
            get { return this.included; }
            set { this.included = value; }
        }

        /// <summary>
        /// Nullable, so "no price" is a separate state from a price of zero.
        /// </summary>
        private Decimal? price;
        public Decimal? Price
        {
            get { return this.price; }
            set { this.price = value; }
        }
    }
}
