using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// Preliminary orders cannot be edited just now.
    /// </summary>
    [Serializable]
    public class PreliminaryOrderEditTemporaryUnavailableException : Exception
    {
        public PreliminaryOrderEditTemporaryUnavailableException(string message)
            : base(message)
        {
        }

        protected PreliminaryOrderEditTemporaryUnavailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
