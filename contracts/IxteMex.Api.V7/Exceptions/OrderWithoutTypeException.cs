using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class OrderWithoutTypeException : Exception
    {
        public OrderWithoutTypeException(string message)
            : base(message)
        {
        }

        public OrderWithoutTypeException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public OrderWithoutTypeException(Guid orderId, string message)
            : base(message)
        {
            OrderId = orderId;
        }

        public Guid OrderId { get; }

        protected OrderWithoutTypeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
