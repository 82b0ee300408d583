using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentActionCancelledException : Exception
    {
        protected PaymentActionCancelledException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
