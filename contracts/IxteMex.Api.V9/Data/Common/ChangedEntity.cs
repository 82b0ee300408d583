using System;

namespace IxteMex.Api.Data.Common
{
    public class ChangedEntity<T>
    {
        public ChangedEntity(Guid id, T entity, int localRevision)
        {
            Id = id;
            Entity = entity;
            LocalRevision = localRevision;
        }

        public Guid Id { get; }

        public T Entity { get; }

        public int LocalRevision { get; }
    }
}
