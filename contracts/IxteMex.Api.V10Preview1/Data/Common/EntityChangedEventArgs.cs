using System;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// Tells a subscriber which entity changed and how.
    /// </summary>
    [Serializable]
    public sealed class EntityChangedEventArgs<T> : EventArgs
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
