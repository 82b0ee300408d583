/*
 * Holds a category for goods and dishes as a root persisted entity, with a code, a full and a
 * short name, a system flag and three optional franchise ids. The full constructor sets the code,
 * both names and the flag. The id-only constructor leaves the names null and the flag false. No
 * constructor sets any of the franchise ids.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Категория для товаров и блюд
    /// </summary>
    [RootEntity]
    [DataClass("ProductItemCategory")]
    public class ProductItemCategory : PersistedEntity
    {
        protected ProductItemCategory()
        {
        }

        public ProductItemCategory(System.Guid id, System.String code, System.String name, System.String shortName, bool system) : base(id)
        {
            this.code = code;
            this.name = name;
            this.shortName = shortName;
            this.system = system;
        }


        /// <summary>
        /// Leaves Code, Name and ShortName null and System false.
        /// </summary>
        public ProductItemCategory(System.Guid id) : base(id)
        {
        }

        private System.String code;

        public System.String Code
        {
            get { return code; }
            set { code = value; }
        }

        private System.String name;

        public System.String Name
        {
            get { return name; }
            set { name = value; }
        }

        private System.String shortName;

        public System.String ShortName
        {
            get { return shortName; }
            set { shortName = value; }
        }

        private bool system;

        public bool System
        {
            get { return system; }
            set { system = value; }
        }

        /// <summary>
        /// Null until set, because no constructor assigns it.
        /// </summary>
        private System.Nullable<System.Guid> franchiseUniqueId;

        public System.Nullable<System.Guid> FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        /// <summary>
        /// Carries the Obsolete attribute, like its property, so every use is flagged at build
        /// time. It is still stored and can still be read and written.
        /// </summary>
        [System.ObsoleteAttribute("Deprecated in Java code")]
        private System.Nullable<System.Guid> franchiseOriginalId;

        [System.ObsoleteAttribute("Deprecated in Java code")]
        public System.Nullable<System.Guid> FranchiseOriginalId
        {
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }

        private System.Nullable<System.Guid> franchiseMasterId;

        public System.Nullable<System.Guid> FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set { franchiseMasterId = value; }
        }
    }
}
