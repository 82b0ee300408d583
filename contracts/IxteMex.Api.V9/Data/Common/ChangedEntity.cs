using System;

namespace IxteMex.Api.Data.Common
{
    public class ChangedEntity<T>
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
