using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Nutrition component (e.g. Protein, Fat, etc).
    /// </summary>
    [RootEntity, DataClass("NutritionComponent")]
    public class NutritionComponent : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Used for nutrition calculation. Must be unique.
        /// </summary>
        private int priority;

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
        /// Creates an instance of NutritionComponent.
        /// </summary>
        /// <remarks>Although this constructor is protected, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.</remarks>
        protected NutritionComponent()
        {
            
        }

        /// <summary>
        /// Creates a nutrition component schema.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="name">translatable name</param>
        /// <param name="priority">Used for nutrition calculation. Must be unique.</param>
        public NutritionComponent(Guid id, [NotNull] LocalizableValue name, int priority)
            : base(id, name)
        {
            // Uniqueness of priority is a stated rule only. Neither this constructor nor the
            // setter checks it against other components.
            this.priority = priority;
        }

        /// <summary>
        /// Creates a non-system NutritionComponent.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="name">translatable name</param>
        public NutritionComponent(Guid id, [NotNull] LocalizableValue name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Used for nutrition calculation. Must be unique.
        /// </summary>
        public int Priority
        {
            // The two-argument constructor leaves priority at 0, so several components made that
            // way share one value.
            get { return priority; }
            set
            {
                priority = value;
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
