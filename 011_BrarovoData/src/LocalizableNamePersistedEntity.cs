using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A stored entity, kept in the front's entity cache, whose name is a <see cref="LocalizableValue"/>.
    /// </summary>
    [DataClass("LocalizableNamePersistedEntity")]
    public abstract class LocalizableNamePersistedEntity : CachedEntity
    {
        private LocalizableValue name;

        protected LocalizableNamePersistedEntity()
        {
        }

        protected LocalizableNamePersistedEntity(Guid id)
            : base(id)
        {
        }

        protected LocalizableNamePersistedEntity(Guid id, LocalizableValue name)
            : base(id)
        {
            this.name = name;
        }

        public LocalizableValue Name
        {
            get { return name; }
            set { name = value; }
        }

        public override string ToString()
        {
            return name == null ? base.ToString() : name.ToString();
        }
    }
}
