using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentActionCancelledException : FrontApiException
    {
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

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(KeepInOrder), KeepInOrder);
        }

        /// <summary>Whether the cancelled payment item stays in the order.</summary>
        public bool KeepInOrder { get; }
    }
}
