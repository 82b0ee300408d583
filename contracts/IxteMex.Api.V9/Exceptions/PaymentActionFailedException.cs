using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentActionFailedException : FrontApiException
    {
        public PaymentActionFailedException(string message)
            : base(message)
        {
        }

        public PaymentActionFailedException(string message, bool keepInOrder)
            : base(message)
        {
            KeepInOrder = keepInOrder;
        }

        public PaymentActionFailedException(string message, PaymentActionFailedExceptionReason reason, string details)
            : base(message)
        {
            Reason = reason;
            Details = details;
        }

        protected PaymentActionFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            KeepInOrder = info.GetBoolean(nameof(KeepInOrder));
            Reason = (PaymentActionFailedExceptionReason)info.GetValue(nameof(Reason), typeof(PaymentActionFailedExceptionReason));
            Details = info.GetString(nameof(Details));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(KeepInOrder), KeepInOrder);
            info.AddValue(nameof(Reason), Reason);
            info.AddValue(nameof(Details), Details);
        }

        /// <summary>Whether the failed payment item stays in the order.</summary>
        public bool KeepInOrder { get; }

        public PaymentActionFailedExceptionReason Reason { get; }

        public string Details { get; }
    }
}
