using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PreliminaryOrderEditTemporaryUnavailableException : Exception
    {
        public PreliminaryOrderEditTemporaryUnavailableException(string message) : base(message) { }
        protected PreliminaryOrderEditTemporaryUnavailableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
