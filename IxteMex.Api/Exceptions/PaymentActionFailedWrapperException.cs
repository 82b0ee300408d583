/*
 * Wraps the exception of a failed payment action, reusing its message and keeping it as the inner
 * exception.
 */
using System;

namespace IxteMex.Api.Exceptions
{
    internal sealed class PaymentActionFailedWrapperException : Exception
    {
        public PaymentActionFailedWrapperException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
