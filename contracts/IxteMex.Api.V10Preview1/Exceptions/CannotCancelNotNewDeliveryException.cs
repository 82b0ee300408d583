using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotCancelNotNewDeliveryException : FrontApiException
    {
        protected CannotCancelNotNewDeliveryException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public CannotCancelNotNewDeliveryException(Guid orderId) : base($"Delivery order {orderId} is not new and cannot be cancelled.") { OrderId = orderId; }
        public Guid OrderId { get; }
    }
}
