using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotCancelNotNewDeliveryException : FrontApiException
    {
        protected CannotCancelNotNewDeliveryException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
