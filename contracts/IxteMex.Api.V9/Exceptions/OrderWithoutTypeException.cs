using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class OrderWithoutTypeException : FrontApiException
    {
        public OrderWithoutTypeException(Guid orderId, string message)
            : base(message)
        {
            OrderId = orderId;
        }

        protected OrderWithoutTypeException(SerializationInfo info, StreamingContext context)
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
