using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Payment
{
    [Serializable]
    public class PaymentActionFailedException : Exception
    {
        public PaymentActionFailedException(string format, params object[] args) : base(string.Format(format, args)) { }
        protected PaymentActionFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
