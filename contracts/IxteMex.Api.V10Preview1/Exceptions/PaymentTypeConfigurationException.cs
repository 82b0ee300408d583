using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentTypeConfigurationException : FrontApiException
    {
        protected PaymentTypeConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public PaymentTypeConfigurationException(Guid paymentTypeId, string message) : base(message) { PaymentTypeId = paymentTypeId; }
        public Guid PaymentTypeId { get; }
    }
}
