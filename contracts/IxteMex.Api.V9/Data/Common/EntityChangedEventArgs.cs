using System;

namespace IxteMex.Api.Data.Common
{
    public class EntityChangedEventArgs<T> : EventArgs
    {
        public EntityChangedEventArgs(T entity, EntityEventType eventType)
        {
            Entity = entity;
            EventType = eventType;
        }

        public T Entity { get; }

        public EntityEventType EventType { get; }
    }
}
