using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityUsingException : FrontApiException
    {
        public EntityUsingException(Guid entityId, string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { EntityId = entityId; }
        public Guid EntityId { get; }
        protected EntityUsingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
