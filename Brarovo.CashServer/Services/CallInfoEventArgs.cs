/*
 * Event arguments that carry one call-info object, set at construction and exposed read-only.
 */
using System;

namespace Brarovo.CashServer.Services
{
    using CashServer.Services.Data;

    public sealed class CallInfoEventArgs : EventArgs
    {
        private readonly ICallInfo callInfo;

        public CallInfoEventArgs(ICallInfo callInfo)
        {
            this.callInfo = callInfo;
        }

        public ICallInfo CallInfo
        {
            get { return callInfo; }
        }
    }
}
