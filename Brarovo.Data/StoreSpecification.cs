/*
 * Describes a set of departments together with a stored Inverse flag. The department set starts
 * empty, is readonly and is filled in place through Departments. Because it is a HashSet, adding
 * the same department twice keeps only one entry.
 */
using System.Collections.Generic;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StoreSpecification")]
    public class StoreSpecification
    {
        private bool inverse;

        #region Constructors
        
        protected StoreSpecification() { }

        public StoreSpecification(bool inverse)
        {
            this.inverse = inverse;
        }

        #endregion

        [NotNullField, HasDefaultValue] private readonly HashSet<DepartmentEntity> departments = new HashSet<DepartmentEntity>();

        public HashSet<DepartmentEntity> Departments
        {
            get { return departments; }
        }

        public bool Inverse
        {
            get { return inverse; }
            set { inverse = value; }
        }
    }
}
