using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentActionFailedException : FrontApiException
    {
        public PaymentActionFailedException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        protected PaymentActionFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
