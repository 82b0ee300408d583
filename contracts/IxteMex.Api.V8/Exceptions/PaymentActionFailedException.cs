using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// A payment action failed. KeepInOrder tells whether the payment item stays in the order;
    /// Reason and Details say why, when the payment system gave a reason.
    /// </summary>
    [Serializable]
    public class PaymentActionFailedException : Exception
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

        public bool KeepInOrder { get; }

        public PaymentActionFailedExceptionReason Reason { get; }

        public string Details { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(KeepInOrder), KeepInOrder);
            info.AddValue(nameof(Reason), Reason);
            info.AddValue(nameof(Details), Details);
        }
    }
}
