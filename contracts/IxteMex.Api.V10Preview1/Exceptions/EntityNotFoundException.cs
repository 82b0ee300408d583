using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityNotFoundException : FrontApiException
    {
        public EntityNotFoundException(Guid entityId, Type entityType) : base(string.Format("Entity {0} with id {1} not found.", entityType?.Name, entityId)) { EntityId = entityId; EntityType = entityType; }
        public EntityNotFoundException(Guid entityId, string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { EntityId = entityId; }
        public Guid EntityId { get; }
        public Type EntityType { get; }
        protected EntityNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
