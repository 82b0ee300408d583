using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class FrontApiException : Exception
    {
        protected FrontApiException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
