/*
 * Sealed BrarovoException that only carries the given message, with no checks on the text.
 */
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    public sealed class BeforeDoChequeOperationException : BrarovoException
    {
        public BeforeDoChequeOperationException(string message) : base(message)
        {
	    }
	}
}
