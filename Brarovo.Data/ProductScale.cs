/*
 * A root entity for a size scale, with a localizable name, an optional default size and three
 * optional franchise ids. ProductSize points back to its scale through its own ProductScale
 * property. The two links are set independently, so nothing here checks that the default size
 * belongs to this scale.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Размерная шкала
    /// </summary>
    [RootEntity]
    [DataClass("ProductScale")]
    public class ProductScale : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Public only for remote-call use, as its message says. It leaves the name and every field
        /// unset.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ProductScale(){}

        public ProductScale(Guid id, LocalizableValue name, ProductSize defaultProductSize) : base(id, name)
        {
            this.defaultProductSize = defaultProductSize;
        }

        /// <summary>
        /// Leaves DefaultProductSize null until it is assigned.
        /// </summary>
        public ProductScale(Guid id, LocalizableValue name) : base(id, name)
        {
        }

        /// <summary>
        /// Размер, выбираемый по умолчанию из данной шкалы.
        /// </summary>
        private ProductSize defaultProductSize;

        /// <summary>
        /// Размер, выбираемый по умолчанию из данной шкалы.
        /// </summary>
        public ProductSize DefaultProductSize
        {
            get { return defaultProductSize; }
            set { defaultProductSize = value; }
        }

        private Guid? franchiseUniqueId;

        public Guid? FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        /// <summary>
        /// Obsolete like its property, but still stored and readable.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private Guid? franchiseOriginalId;

        [Obsolete("Deprecated in Java code")]
        public Guid? FranchiseOriginalId
        {
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }

        private Guid? franchiseMasterId;

        public Guid? FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set { franchiseMasterId = value; }
        }
    }
}
