using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Base of every entity: holds the id.
    /// </summary>
    public abstract class Entity : IEntity
    {
        /// <summary>A new entity made without an id gets one of its own (the front's singletons are saved so).</summary>
        protected Entity()
        {
            Id = Guid.NewGuid();
        }

        protected Entity(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; set; }
    }
}
