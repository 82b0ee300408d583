using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// A payment plug-in reports that its action was cancelled.
    /// </summary>
    [Serializable]
    public class PaymentActionCancelledException : Exception
    {
        public PaymentActionCancelledException(string message)
            : base(message)
        {
        }

        protected PaymentActionCancelledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
