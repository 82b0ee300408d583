using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// The server answered a plug-in's request with data it should not have sent.
    /// </summary>
    [Serializable]
    public class InternalServerException : FrontApiException
    {
        public InternalServerException(string message) : base(message) { }
        protected InternalServerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
