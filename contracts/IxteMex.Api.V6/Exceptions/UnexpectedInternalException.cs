using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// An unexpected internal error occurred.
    /// </summary>
    [Serializable]
    public class UnexpectedInternalException : Exception
    {
        public UnexpectedInternalException(string message)
            : base(message)
        {
        }

        protected UnexpectedInternalException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
