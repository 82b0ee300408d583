/*
 * Wraps the exception of a cancelled payment action, reusing its message and keeping it as the
 * inner exception.
 */
using System;

namespace IxteMex.Api.Exceptions
{
    internal sealed class PaymentActionCancelledWrapperException : Exception
    {
        public PaymentActionCancelledWrapperException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
