using System;

namespace Brarovo.CashServer.Services.Cti.Tapi
{
    /// <summary>
    /// A change of an incoming call.
    /// </summary>
    public sealed class CallInfoEventArgs : EventArgs
    {
        public CallInfoEventArgs(CallInfo callInfo)
        {
            CallInfo = callInfo ?? throw new ArgumentNullException(nameof(callInfo));
        }

        public CallInfo CallInfo { get; }
    }
}
