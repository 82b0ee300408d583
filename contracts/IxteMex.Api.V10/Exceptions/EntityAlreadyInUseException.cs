using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityAlreadyInUseException : FrontApiException
    {
        public EntityAlreadyInUseException(string message) : base(message) { }
        protected EntityAlreadyInUseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
