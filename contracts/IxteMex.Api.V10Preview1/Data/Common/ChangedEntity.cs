using System;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// One entity changed since a revision; <see cref="Entity"/> is null when it was deleted.
    /// </summary>
    [Serializable]
    public sealed class ChangedEntity<T>
    {
        public ChangedEntity(Guid id, T entity, int revision)
        {
            Id = id;
            Entity = entity;
            Revision = revision;
        }

        public Guid Id { get; }

        public T Entity { get; }

        public int Revision { get; }
    }
}
