using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V5.Exceptions
{
    /// <summary>
    /// The front could not reach the server (the SMS sending of IInternalOperationService throws it).
    /// </summary>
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
