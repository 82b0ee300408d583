/*
 * Sealed plain Exception that only carries the given message.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions
{
    public sealed class PaymentServiceException : Exception
    {
        public PaymentServiceException(string message) : base(message)
        {
	    }
	}
}
