using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Base of the entities stored in the head office database: Revision orders their changes and
    /// Deleted marks an entity deleted there.
    /// </summary>
    [DataClass("PersistedEntity")]
    public abstract class PersistedEntity : Entity, IRootEntity
    {
        private int revision;
        private bool deleted;

        protected PersistedEntity()
        {
        }

        protected PersistedEntity(Guid id)
            : base(id)
        {
        }

        public int Revision
        {
            get { return revision; }
            set { revision = value; }
        }

        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }
    }
}
