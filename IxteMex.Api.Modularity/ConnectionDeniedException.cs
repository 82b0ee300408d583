using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Modularity
{
    /// <summary>
    /// The service refused a plugin host's connection; the message says why.
    /// </summary>
    [Serializable]
    public sealed class ConnectionDeniedException : Exception
    {
        public ConnectionDeniedException(string message)
            : base(message)
        {
        }

        private ConnectionDeniedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
