using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class UnexpectedInternalException : Exception
    {
        public UnexpectedInternalException(string message) : base(message) { }
        protected UnexpectedInternalException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
