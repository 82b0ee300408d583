/*
 * BrarovoException with one fixed message: the parameterless constructor always passes the ErrMsg
 * constant, so every instance carries the same text.
 */
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    /// <summary>Гостевой счет недоступен ни одному провайдеру.</summary>
    public sealed class GuestInfoProviderUnavailableException : BrarovoException
    {
        private const string ErrMsg = "There are no providers registered for this service.";

        public GuestInfoProviderUnavailableException() : base(ErrMsg)
	    {
	    }
	}
}
