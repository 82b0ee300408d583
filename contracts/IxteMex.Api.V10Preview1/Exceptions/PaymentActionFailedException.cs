using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentActionFailedException : FrontApiException
    {
        public PaymentActionFailedException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args)) { }
        protected PaymentActionFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public PaymentActionFailedException(string message, bool wasChequePrinted) : base(message) { KeepInOrder = wasChequePrinted; }
        public PaymentActionFailedException(string message, PaymentActionFailedExceptionReason reason, string details) : base(message) { Reason = reason; Details = details; }
        public bool KeepInOrder { get; }
        public PaymentActionFailedExceptionReason? Reason { get; }
        public string Details { get; }
    }
}
