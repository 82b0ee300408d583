using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotCancelNotNewDeliveryException : FrontApiException
    {
        public CannotCancelNotNewDeliveryException(Guid orderId)
            : base($"Delivery order {orderId} is not new and cannot be cancelled.")
        {
            OrderId = orderId;
        }

        protected CannotCancelNotNewDeliveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            OrderId = (Guid)info.GetValue(nameof(OrderId), typeof(Guid));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(OrderId), OrderId);
        }

        public Guid OrderId { get; }
    }
}
