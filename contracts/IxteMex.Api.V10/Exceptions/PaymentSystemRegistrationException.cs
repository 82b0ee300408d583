using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentSystemRegistrationException : Exception
    {
        public PaymentSystemRegistrationException(string format, params object[] args) : base(string.Format(format, args)) { }
        protected PaymentSystemRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
