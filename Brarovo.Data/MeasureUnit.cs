using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// const UOM (e.g., cells, containers, liters, kilograms, etc.)
    /// <p/>
    /// M:N relation to GoodEntity and DishEntity
    /// </summary>
    [RootEntity, DataClass("MeasureUnit")]
    public class MeasureUnit : LocalizableNamePersistedEntity
    {
        // Full name
        [NotNullField]
        private LocalizableValue fullName;

        // This attribute has not been used intentionally. It was the system (builtin) UOM if true.
        private bool mainUnit;

        // Barcode of the product
        [HasDefaultValue]
        private String code = "";

        /// <summary>
        /// System UOM flag.
        /// </summary>
        private bool system;

        /// <summary>
        /// System UOM string presentation.
        /// </summary>
        private String systemName;

        // Uniques entity unique ID.
        private Nullable<Guid> franchiseUniqueId;

        /// <summary>
        /// Deprecated field used in Java code. Please ignore it.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private Nullable<Guid> franchiseOriginalId;

        /// <summary>
        /// ID of the this entity created in the master and distributed to the branch via publisher.
        /// </summary>
        private Nullable<Guid> franchiseMasterId;

        /// <summary>
        /// Creates a new measure unit that can be stored.
        /// </summary>
        /// <remarks>
        /// Although this constructor is public, it is advisable not to call it in C# code,
        /// because it is intended for RPC purposes only. Please refer to Communicator API documentation for the
        /// list of public constructors that you can use in your C# code.
        /// </remarks>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
                  "because it is intended for RPC purposes only.")]
        public MeasureUnit()
        {
        }
        /// <summary>
        /// Creates a possibly non-system MeasureUnit.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="name">translatable name</param>
        /// <param name="fullName">Translatable full name of the unit.</param>
        /// <param name="mainUnit">Whether this is the main unit for a good belonging to this unit group</param>
        /// <param name="system">Whether this is a system unit</param>
        public MeasureUnit(Guid id, [NotNull] LocalizableValue name, [NotNull] LocalizableValue fullName, bool mainUnit, bool system)
            : base(id, name)
        {
            // The constructor does not check fullName for null. Only the FullName setter enforces
            // NotNull.
            this.fullName = fullName;
            this.mainUnit = mainUnit;
            this.system = system;
        }

        /// <summary>
        /// Creates a non-system MeasureUnit.
        /// </summary>
        /// <param name="id">primary key</param>
        /// <param name="name">translatable name</param>
        /// <param name="fullName">full translatable name</param>
        /// <param name="mainUnit">Whether this is the main unit for a good belonging to this unit group</param>
        public MeasureUnit(Guid id, [NotNull] LocalizableValue name, [NotNull] LocalizableValue fullName, bool mainUnit)
            : base(id, name)
        {
            // This overload leaves system false, which makes the unit non-system.
            this.fullName = fullName;
            this.mainUnit = mainUnit;
        }

        /// <summary>
        /// Translatable full name of the unit.
        /// </summary>
        [NotNull]
        public LocalizableValue FullName
        {
            get { return fullName; }
            set
            {
                // Rejects null so the NotNullField invariant holds after construction.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                fullName = value;
            }
        }
        /// <summary>
        /// Whether this unit is the main unit for a good belonging to this unit group
        /// Deprecated
        /// </summary>
        public bool MainUnit
        {
        // Per the field comment this flag is kept but not used for its old meaning. Setting it
        // changes nothing else in this class.
        get { return mainUnit; }
        set
            {
                mainUnit = value;
            }
        }
        /// <summary>
        /// Barcode of the product
        /// </summary>
        public String Code
        {
            // Starts as an empty string, not null, but the setter does not block null.
            get { return code; }
            set
            {
                code = value;
            }
        }

        /// <summary>
        /// A unit in the system group that cannot be deleted or changed.
        /// </summary>
        public bool System
        {
            // Set through the five-argument constructor or this setter. This class does nothing to
            // stop later edits to a system unit.
            get { return system; }
            set
            {
                system = value;
            }
        }

        /// <summary>
        /// A system package length (when needed to exclude name).
        /// </summary>
        public String SystemName
        {
            get { return systemName; }
            set
            {
                systemName = value;
            }
        }

        /// <summary>
        /// Whether this is the given system unit: a system unit whose SystemName is that unit's name.
        /// </summary>
        public bool IsSystemMeasuringUnit(SystemMeasureUnit unit)
        {
            return system && string.Equals(systemName, unit.ToString(), StringComparison.OrdinalIgnoreCase);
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
