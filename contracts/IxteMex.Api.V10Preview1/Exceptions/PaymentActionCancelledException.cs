using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentActionCancelledException : FrontApiException
    {
        public bool KeepInOrder { get; set; }
        protected PaymentActionCancelledException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
