using System;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// One changed entity: its id, and the entity itself or null when it was deleted.
    /// </summary>
    [Serializable]
    public sealed class ChangedEntity<T>
    {
        public ChangedEntity(Guid id, T entity)
        {
            Id = id;
            Entity = entity;
        }

        public Guid Id { get; }

        public T Entity { get; }
    }
}
