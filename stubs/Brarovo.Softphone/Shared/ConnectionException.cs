// Stand-in for Brarovo.Softphone.Shared.ConnectionException: a call or disconnect the engine could
// not carry out; IsRecoverable false means the SIP library must be reset before the next call.
using System;

namespace Brarovo.Softphone.Shared
{
    public class ConnectionException : Exception
    {
        public ConnectionException(string message, bool isRecoverable, Exception innerException = null)
            : base(message, innerException)
        {
            IsRecoverable = isRecoverable;
        }

        public bool IsRecoverable { get; }
    }
}
