using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class ServerConnectionException : Exception
    {
        public ServerConnectionException(string message)
            : base(message)
        {
        }

        protected ServerConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
