using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class OperationFaultException : Exception
    {
        protected OperationFaultException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
