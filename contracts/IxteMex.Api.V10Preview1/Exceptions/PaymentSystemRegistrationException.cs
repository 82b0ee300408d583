using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentSystemRegistrationException : FrontApiException
    {
        public PaymentSystemRegistrationException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        protected PaymentSystemRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
