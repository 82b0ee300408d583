/*
 * Pairs a required department with an optional product category so the pair can act as a
 * dictionary key, as LocalTax does for its percentages. The class defines no Equals or
 * GetHashCode, so two keys match only when they are the same object.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    [DataClass("DepartmentProductCategoryKey")]
    public class DepartmentProductCategoryKey
    {
        [NotNullField]
        private Department department;
        private ProductCategory productCategory;

        protected DepartmentProductCategoryKey() { }
        public DepartmentProductCategoryKey(Department department, ProductCategory productCategory)
        {
            this.department = department;
            this.productCategory = productCategory;
        }

        /// <summary>
        /// Leaves productCategory null, giving a key that names the department alone.
        /// </summary>
        public DepartmentProductCategoryKey(Department department)
        {
            this.department = department;
        }


        public Department Department
        {
            get { return department; }
            // Throws ArgumentNullException on null to uphold the NotNullField mark; only this
            // setter enforces it.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                department = value;
            }
        }
        public ProductCategory ProductCategory
        {
            get { return productCategory; }
            set { productCategory = value; }
        }
    }
}
