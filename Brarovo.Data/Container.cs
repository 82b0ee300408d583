/*
 * A persisted container entity holding a number, a name, a count and four weight figures, plus two
 * flags and three optional franchise identifiers. The id goes to the Entity base. The string
 * fields start empty and their setters reject null, while the numeric fields accept any decimal,
 * including negatives. Deletion is recorded as a flag, and otherwise the object is a property bag
 * that callers fill through the setters.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("Container")]
    public class Container : Brarovo.Framework.Data.Entity
    {
        /// <summary>
        /// num is not a constructor parameter. An instance built with the five-argument constructor
        /// keeps the empty string until Num is set.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private string num = "";

        [Brarovo.Framework.Data.NotNullFieldAttribute]
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private string name = "";

        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private decimal count;

        /// <summary>
        /// The min, max, empty and full weights are independent decimals defaulting to 0. Nothing
        /// here keeps min at or below max or derives one weight from another, so a full weight of 0
        /// is accepted like 5.2.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private decimal minContainerWeight;

        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private decimal maxContainerWeight;

        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private decimal containerWeight;

        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private decimal fullContainerWeight;

        /// <summary>
        /// Defaults to false. Setting it does not remove the entity, so code listing containers has
        /// to test it.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private bool deleted;

        /// <summary>
        /// The only field that starts true, so a fresh container, including one made by the
        /// parameterless constructor, has UseInFront true until it is set to false.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private bool useInFront = true;

        /// <summary>
        /// The franchise ids are nullable, with null meaning no id has been assigned. None of the
        /// constructors set them.
        /// </summary>
        private System.Nullable<System.Guid> franchiseUniqueId;

        /// <summary>
        /// Marked Obsolete together with its property. No constructor sets it, and the property
        /// reads and writes it like the other ids.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private System.Nullable<System.Guid> franchiseOriginalId;

        private System.Nullable<System.Guid> franchiseMasterId;

        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public Container()
        {
        }

        /// <summary>
        /// Assigns name directly, bypassing the Name setter's null check, so a null name passed
        /// here is stored. num and the min and max weights stay at their defaults.
        /// </summary>
        public Container(System.Guid id, string name, decimal count, decimal containerWeight, decimal fullContainerWeight)
            : base(id)
        {
            this.name = name;
            this.count = count;
            this.containerWeight = containerWeight;
            this.fullContainerWeight = fullContainerWeight;
        }

        public string Num
        {
            get
            {
                return num;
            }
            set
            {
                // Null is rejected rather than turned into an empty string, so values set after
                // construction keep the NotNull attribute's promise.
                if (value == null) throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                num = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (value == null) throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                name = value;
            }
        }

        public decimal Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }

        public decimal MinContainerWeight
        {
            get
            {
                return minContainerWeight;
            }
            set
            {
                minContainerWeight = value;
            }
        }

        public decimal MaxContainerWeight
        {
            get
            {
                return maxContainerWeight;
            }
            set
            {
                maxContainerWeight = value;
            }
        }

        public decimal ContainerWeight
        {
            get
            {
                return containerWeight;
            }
            set
            {
                containerWeight = value;
            }
        }

        public decimal FullContainerWeight
        {
            get
            {
                return fullContainerWeight;
            }
            set
            {
                fullContainerWeight = value;
            }
        }

        public bool Deleted
        {
            get
            {
                return deleted;
            }
            set
            {
                deleted = value;
            }
        }

        public bool UseInFront
        {
            get
            {
                return useInFront;
            }
            set
            {
                useInFront = value;
            }
        }

        public System.Nullable<System.Guid> FranchiseUniqueId
        {
            get
            {
                return franchiseUniqueId;
            }
            set
            {
                franchiseUniqueId = value;
            }
        }

        [Obsolete("Deprecated in Java code")]
        public System.Nullable<System.Guid> FranchiseOriginalId
        {
            get
            {
                return franchiseOriginalId;
            }
            set
            {
                franchiseOriginalId = value;
            }
        }

        public System.Nullable<System.Guid> FranchiseMasterId
        {
            get
            {
                return franchiseMasterId;
            }
            set
            {
                franchiseMasterId = value;
            }
        }
    }
}
