using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotCancelNotNewDeliveryException : Exception
    {
        public CannotCancelNotNewDeliveryException(string message)
            : base(message)
        {
        }

        protected CannotCancelNotNewDeliveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
