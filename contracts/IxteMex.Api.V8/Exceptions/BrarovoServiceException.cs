using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class BrarovoServiceException : Exception
    {
        protected BrarovoServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
