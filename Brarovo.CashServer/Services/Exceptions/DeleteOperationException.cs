/*
 * Sealed BrarovoException whose constructor throws ArgumentNullException for a null message and
 * ArgumentException for one failing IsNullOrWhiteSpace, after base(message) has run.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    public sealed class DeleteOperationException : BrarovoException
    {
        public DeleteOperationException(string message) : base(message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (message.IsNullOrWhiteSpace()) throw new ArgumentException("Error message cannot be an empty string", nameof(message));
        }
    }
}
