using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class FrontApiException : Exception
    {
        public FrontApiException() { }
        public FrontApiException(string message) : base(message) { }
        protected FrontApiException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
