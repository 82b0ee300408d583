using System;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// An entity a plug-in watches was inserted, updated or deleted.
    /// </summary>
    [Serializable]
    public sealed class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity, EntityEventType eventType)
        {
            Entity = entity;
            EventType = eventType;
        }

        public T Entity { get; private set; }

        public EntityEventType EventType { get; private set; }
    }
}
