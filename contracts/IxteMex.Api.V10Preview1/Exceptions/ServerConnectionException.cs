using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class ServerConnectionException : FrontApiException
    {
        public ServerConnectionException(string message) : base(message) { }
        protected ServerConnectionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
