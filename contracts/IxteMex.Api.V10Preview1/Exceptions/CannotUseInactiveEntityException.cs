using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotUseInactiveEntityException : FrontApiException
    {
        public CannotUseInactiveEntityException(Guid entityId, string message) : base(message) { EntityId = entityId; }
        public Guid EntityId { get; }
        protected CannotUseInactiveEntityException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
