/*
 * A root entity for one size of a product, with a localizable name and short name, a priority, a
 * link to its ProductScale and three optional franchise ids. The full constructor sets the scale,
 * the priority and the short name. The name-only constructor leaves the scale and short name null
 * and the priority 0.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Размер товара
    /// </summary>
    [RootEntity]
    [DataClass("ProductSize")]
    public class ProductSize : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Public only for remote-call use, as its message says. It leaves the name and every field
        /// unset.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ProductSize(){}

        public ProductSize(Guid id, LocalizableValue name, ProductScale productScale, Int32 priority, LocalizableValue shortName) : base(id, name)
        {
            this.productScale = productScale;
            this.priority = priority;
            this.shortName = shortName;
        }

        public ProductSize(Guid id, LocalizableValue name) : base(id, name)
        {
        }

        /// <summary>
        /// May be null, and it is not kept in step with the scale's DefaultProductSize.
        /// </summary>
        private ProductScale productScale;

        public ProductScale ProductScale
        {
            get { return productScale; }
            set { productScale = value; }
        }

        /// <summary>
        /// A plain Int32 that defaults to 0. This class does not sort by it and enforces no range.
        /// </summary>
        private Int32 priority;

        public Int32 Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        private LocalizableValue shortName;

        public LocalizableValue ShortName
        {
            get { return shortName; }
            set { shortName = value; }
        }

        private Guid? franchiseUniqueId;

        public Guid? FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        /// <summary>
        /// Obsolete, as is its property, but still stored and readable.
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
