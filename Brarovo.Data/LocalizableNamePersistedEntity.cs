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

        /// <summary>
        /// The name as this client shows it: the own text, or else the built-in text of the
        /// resource id in the application's language (the id itself when the resources lack it).
        /// </summary>
        public string NameLocal
        {
            get
            {
                if (name == null)
                {
                    return null;
                }
                if (name.Value != null || name.ResourceId == null)
                {
                    return name.Value;
                }
                return Properties.Resources.GetString(name.ResourceId) ?? name.ResourceId;
            }
            // A name set here is the entity's own text, no longer a resource id.
            set { name = value == null ? null : new LocalizableValue(value); }
        }

        public override string ToString()
        {
            return name == null ? base.ToString() : name.ToString();
        }
    }
}
