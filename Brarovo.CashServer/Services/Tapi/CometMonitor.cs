// Stand-in for the Comet telephony monitor. The Comet client that talks to the telephony server is
// not part of this build: Initialize reports that, so the monitor service logs the failure and
// never attaches to CallInfoChanged, which is never raised.
using System;

namespace Brarovo.CashServer.Services.Tapi
{
    internal sealed class CometMonitor : ITapiMonitor
    {
        public event Action<Cti.Tapi.CallInfoEventArgs> CallInfoChanged { add { } remove { } }

        public void Initialize()
        {
            throw new PlatformNotSupportedException("The Comet telephony client is not present.");
        }

        public void Dispose()
        {
        }
    }
}
