using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class OrderWithoutTypeException : FrontApiException
    {
        protected OrderWithoutTypeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public OrderWithoutTypeException(Guid orderId, string message) : base(message) { OrderId = orderId; }
        public Guid OrderId { get; }
    }
}
