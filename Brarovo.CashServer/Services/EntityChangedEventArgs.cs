using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services {
    /// <summary>
    /// Event argument for entity changes
    /// </summary>
    public struct EntityChangedEventArgs<T>
        where T : class, IRootEntity {

        /// <summary>
        /// Null means the entity type has no sync revision. A default-constructed struct also
        /// leaves this null, and Entity is null in that case too.
        /// </summary>
        private readonly int? syncRevision;

        public EntityChangedEventArgs(T entity, EntityEventType eventType, int? syncRevision) {
            if(entity == null) {
                throw new ArgumentNullException(nameof(entity));
            }
            Entity = entity;
            EventType = eventType;
            this.syncRevision = syncRevision;
        }

        /// <summary>
        /// Entity affected by event
        /// </summary>
        public T Entity { get; }

        /// <summary>
        /// Type of event
        /// </summary>
        public EntityEventType EventType { get; }

        /// <summary>
        /// Sync revision of entity. Throws an exception if there is no SyncRevision for T
        /// </summary>
        public int SyncRevision {
            get {
                if(!syncRevision.HasValue) {
                    // This message reads Entity, so calling it on a default-constructed struct
                    // throws a NullReferenceException instead.
                    throw new InvalidOperationException($"There is no SyncRevision, because type of the changed entity is '{Entity.GetType()}'");
                }
                return syncRevision.Value;
            }
        }
    }
}
