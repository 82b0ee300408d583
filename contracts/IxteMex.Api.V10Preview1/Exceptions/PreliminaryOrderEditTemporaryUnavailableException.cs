using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PreliminaryOrderEditTemporaryUnavailableException : FrontApiException
    {
        public PreliminaryOrderEditTemporaryUnavailableException(string message) : base(message) { }
        protected PreliminaryOrderEditTemporaryUnavailableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
