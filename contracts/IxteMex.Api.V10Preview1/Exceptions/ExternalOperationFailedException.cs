using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class ExternalOperationFailedException : FrontApiException
    {
        public ExternalOperationFailedException(string message) : base(message) { }
        protected ExternalOperationFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
