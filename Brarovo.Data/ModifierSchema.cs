using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Schema of modifier keys.
    /// 
    /// A simple implementation of proportions.
    /// </summary>
    [RootEntity, DataClass("ModifierSchema")]
    public class ModifierSchema : LocalizableNamePersistedEntity
    {
        // Scale of the goods amount value.
        private ProductScale productScale;

        // Modifiers in the schema.
        private List<ChoiceBinding> modifiers;

        /// <summary>
        /// Defaults to false when the two-argument constructor is used.
        /// </summary>
        private bool splittableProduct;

        // Uniques entity unique ID.
        private Nullable<Guid> franchiseUniqueId;

        // Original product ID (deprecated field used in Java code, please ignore it).
        [Obsolete("Deprecated in Java code")]
        private Nullable<Guid> franchiseOriginalId;

        /// <summary>
        /// ID of the this entity created in the master and distributed to the branch via publisher.
        /// </summary>
        private Nullable<Guid> franchiseMasterId;

        /// <summary>
        /// Creates an instance of ModifierSchema.
        /// </summary>
        /// <remarks>Although this constructor is protected, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.</remarks>
        protected ModifierSchema()
        {
        }

        /// <summary>
        /// Creates a modifier schema.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="name">translatable name</param>
        /// <param name="splittableProduct">Is default product for autosplit</param>
        public ModifierSchema(Guid id, [NotNull] LocalizableValue name, bool splittableProduct)
            : base(id, name)
        {
            this.splittableProduct = splittableProduct;
        }

        /// <summary>
        /// Creates a non-system ModifierSchema.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="name">translatable name</param>
        public ModifierSchema(Guid id, [NotNull] LocalizableValue name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Scale of the goods value.
        /// </summary>
        public ProductScale ProductScale
        {
            get { return productScale; }
            set
            {
                productScale = value;
            }
        }

        /// <summary>
        /// Modifiers in the product.
        /// </summary>
        public List<ChoiceBinding> Modifiers
        {
            // No initializer and no constructor sets it, so Modifiers is null until it is
            // assigned, unlike the readonly lists in other entities.
            get { return modifiers; }
            set
            {
                modifiers = value;
            }
        }

        /// <summary>
        /// Set only by the three-argument constructor or here. The constructor doc calls it the
        /// default product for autosplit.
        /// </summary>
        public bool SplittableProduct
        {
            get { return splittableProduct; }
            set
            {
                splittableProduct = value;
            }
        }

        /// <summary>
        /// Packs entity unique ID.
        /// </summary>
        public Nullable<Guid> FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set
            {
                franchiseUniqueId = value;
            }
        }

        /// <summary>
        /// Deprecated field used in Java code. Please ignore it.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        public Nullable<Guid> FranchiseOriginalId
        {
            get { return franchiseOriginalId; }
            set
            {
                franchiseOriginalId = value;
            }
        }

        /// <summary>
        /// ID of the this entity created in the master and distributed to the branch via publisher.
        /// </summary>
        public Nullable<Guid> FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set
            {
                franchiseMasterId = value;
            }
        }
    }
}
