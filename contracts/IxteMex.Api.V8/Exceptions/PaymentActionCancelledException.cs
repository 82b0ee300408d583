using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// A payment action was cancelled. KeepInOrder tells whether the payment item stays in the
    /// order.
    /// </summary>
    [Serializable]
    public class PaymentActionCancelledException : Exception
    {
        public PaymentActionCancelledException(string message)
            : base(message)
        {
        }

        public PaymentActionCancelledException(string message, bool keepInOrder)
            : base(message)
        {
            KeepInOrder = keepInOrder;
        }

        protected PaymentActionCancelledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            KeepInOrder = info.GetBoolean(nameof(KeepInOrder));
        }

        public bool KeepInOrder { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(KeepInOrder), KeepInOrder);
        }
    }
}
