using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(Guid id, Type value2) : base() { }
        public EntityNotFoundException(Guid orderId, string value2, Guid orderId3) : base() { }
        public EntityNotFoundException(Guid orderId, string value2, object[] value3) : base() { }
        protected EntityNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
