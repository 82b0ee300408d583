/*
 * Turns a pay-on-waiter service state into an exception whose message comes from that state's
 * GetErrorMessage, with an optional inner exception as the cause.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Localization.ErrorCodeDescriptions.Services;

namespace Brarovo.CashServer.Services.Exceptions
{
    /// <summary>Исключения, выброванные при оплате заказа на официанте.</summary>
    public sealed class RemoteOrderPaymentException : BrarovoException
    {
        /// <summary>
        /// For failures that come from the state alone, with no lower-level exception behind them.
        /// </summary>
        public RemoteOrderPaymentException(PayOnWaiterServiceState state)
            : base(state.GetErrorMessage())
        {
        }

        /// <summary>
        /// Passes innerException to the base constructor along with the state's message.
        /// </summary>
        public RemoteOrderPaymentException(PayOnWaiterServiceState state, Exception innerException)
            : base(state.GetErrorMessage(), innerException)
        {
        }
    }
}
