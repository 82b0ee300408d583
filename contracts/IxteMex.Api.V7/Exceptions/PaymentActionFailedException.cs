using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentActionFailedException : Exception
    {
        public PaymentActionFailedException(string message)
            : base(message)
        {
        }

        protected PaymentActionFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
