/*
 * Wraps an external payment processor failure, keeping its message; the inner exception must not
 * be null.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions {
    public sealed class ExternalPaymentProcessorException : Brarovo.Framework.Common.BrarovoException {
        public ExternalPaymentProcessorException(Exception innerException) : base(innerException.Message, innerException) {
        }
    }
}
