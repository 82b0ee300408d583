/*
 * Sealed BrarovoException that only carries the given message; the text is not checked.
 */
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    public sealed class CashRegisterOperationException : BrarovoException
    {
        public CashRegisterOperationException(string message) : base(message)
        {
}
    }
}
