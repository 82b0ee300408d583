using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Base of every entity: holds the id.
    /// </summary>
    public abstract class Entity : IEntity
    {
        protected Entity()
        {
        }

        protected Entity(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; set; }
    }
}
