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

        protected PaymentTypeConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            PaymentTypeId = (Guid)info.GetValue(nameof(PaymentTypeId), typeof(Guid));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(PaymentTypeId), PaymentTypeId);
        }

        public Guid PaymentTypeId { get; }
    }
}
