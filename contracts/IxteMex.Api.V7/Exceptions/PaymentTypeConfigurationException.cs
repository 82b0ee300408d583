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

        protected PaymentTypeConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
