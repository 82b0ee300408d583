using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityUsingException : Exception
    {
        public EntityUsingException(Guid id, string value2) : base() { }
        public EntityUsingException(Guid id, string value2, string name, Guid id4) : base() { }
        public EntityUsingException(Guid id, string value2, object[] value3) : base() { }
        protected EntityUsingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
