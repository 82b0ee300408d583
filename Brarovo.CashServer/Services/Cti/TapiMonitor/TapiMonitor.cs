// Stand-in for the TAPI telephony monitor (Windows' telephony API lines). No TAPI is present here:
// Initialize reports that, so the monitor service logs the failure and never attaches to
// CallInfoChanged, which is never raised.
using System;
using Brarovo.CashServer.Services.Tapi;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Cti.TapiMonitor
{
    internal sealed class TapiMonitor : ITapiMonitor
    {
        public TapiMonitor(TapiSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
        }

        public event Action<Tapi.CallInfoEventArgs> CallInfoChanged { add { } remove { } }

        public void Initialize()
        {
            throw new PlatformNotSupportedException("TAPI telephony lines are not available on this system.");
        }

        public void Dispose()
        {
        }
    }
}
