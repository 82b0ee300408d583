using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityModifiedException : FrontApiException
    {
        protected EntityModifiedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public EntityModifiedException(Guid entityId, string message) : base(message) { EntityId = entityId; }
        public Guid EntityId { get; }
    }
}
