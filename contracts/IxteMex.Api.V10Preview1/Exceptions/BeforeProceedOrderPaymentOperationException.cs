using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class BeforeProceedOrderPaymentOperationException : FrontApiException
    {
        public BeforeProceedOrderPaymentOperationException() { }
        protected BeforeProceedOrderPaymentOperationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
