/*
 * Sealed BrarovoException that only carries the given message, with no checks on it.
 */
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
	public sealed class NullDeliveryRestrictionsException : BrarovoException
	{
        public NullDeliveryRestrictionsException(string message) : base(message)
	    {
	    }
	}
}
