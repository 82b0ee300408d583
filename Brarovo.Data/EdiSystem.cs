using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Stored as a root entity with a localizable name. The two-argument constructor sets
    /// SystemType to UNSPECIFIED_EDI_SYSTEM, as no system type is chosen.
    /// </summary>
    [DataClass(nameof(EdiSystem))]
    [RootEntity]
    public class EdiSystem : LocalizableNamePersistedEntity
    {
        private EdiSystemType systemType;

        protected EdiSystem()
        {
        }

        public EdiSystem(Guid id, LocalizableValue name, EdiSystemType systemType) : base(id, name)
        {
            this.systemType = systemType;
        }

        public EdiSystem(Guid id, LocalizableValue name) : base(id, name)
        {
            this.systemType = EdiSystemType.UNSPECIFIED_EDI_SYSTEM;
        }

        public EdiSystemType SystemType
        {
            get => systemType;

            set => systemType = value;
        }
    }
}
