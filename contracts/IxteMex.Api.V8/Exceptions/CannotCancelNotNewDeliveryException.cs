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

        public CannotCancelNotNewDeliveryException(Guid orderId)
            : base($"Delivery order {orderId} is not new and cannot be cancelled.")
        {
            OrderId = orderId;
        }

        public Guid OrderId { get; }

        protected CannotCancelNotNewDeliveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
