using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class OperationException : Exception
    {
        protected OperationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
