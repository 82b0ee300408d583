/*
 * Key for a pair of a department and an optional product category. Two keys are equal when their
 * department Ids match and their category Ids match. A null category counts as Guid.Empty for this
 * comparison. The hash code is taken from a formatted string of the two Ids.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary> Ключ, однозначно определяющий пару (отделение, категория продукта) </summary>
    public class DepartmentProductCategoryKey : IEquatable<DepartmentProductCategoryKey>
    {
        /// <summary> Отделение </summary>
        public IDepartment Department { get; [UsedImplicitly] init; }

        /// <summary> Категория продукта </summary>
        public IProductCategory ProductCategory { get; [UsedImplicitly] init; }
        
        public DepartmentProductCategoryKey()
        {
        }
        
        [UsedImplicitly, PublicAPI]
        public DepartmentProductCategoryKey(IDepartment department, IProductCategory productCategory)
        {
            if (department == null)
                throw new ArgumentNullException("department");
            Department = department;
            ProductCategory = productCategory;
        }
        
        public override bool Equals(object obj)
        {
            // The as cast yields null for any object that is not a key, and the typed Equals
            // returns false for null.
            return Equals(obj as DepartmentProductCategoryKey);
        }
        
        public bool Equals(DepartmentProductCategoryKey other)
        {
            return other != null
                && other.Department.Id == Department.Id
                && (other.ProductCategory?.Id ?? Guid.Empty) == (ProductCategory?.Id ?? Guid.Empty);
        }

        public override int GetHashCode()
        {
            return string.Format("{0}-{1}", Department.Id, ProductCategory?.Id).GetHashCode();
        }
    }
}
