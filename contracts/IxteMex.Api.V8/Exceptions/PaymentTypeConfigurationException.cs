using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentTypeConfigurationException : Exception
    {
        public PaymentTypeConfigurationException(string message)
            : base(message)
        {
        }

        public PaymentTypeConfigurationException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public PaymentTypeConfigurationException(Guid paymentTypeId, string message)
            : base(message)
        {
            PaymentTypeId = paymentTypeId;
        }

        public Guid PaymentTypeId { get; }

        protected PaymentTypeConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
