using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(Guid id, Type value2) : base() { }
        public EntityNotFoundException(Guid entityId, string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { EntityId = entityId; }
        public Guid EntityId { get; }
        protected EntityNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
