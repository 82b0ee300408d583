using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Base of the persisted entities that the front keeps in its local entity cache.
    /// </summary>
    [DataClass("CachedEntity")]
    public abstract class CachedEntity : PersistedEntity
    {
        protected CachedEntity()
        {
        }

        protected CachedEntity(Guid id)
            : base(id)
        {
        }
    }
}
