using System;
using Brarovo.CashServer.Services.Cti.Tapi;

namespace Brarovo.CashServer.Services.Tapi
{
    /// <summary>
    /// Watches the telephony lines for incoming calls (TAPI or Comet).
    /// </summary>
    internal interface ITapiMonitor : IDisposable
    {
        /// <summary>
        /// Raised on each change of a call, once <see cref="Initialize"/> has opened the lines.
        /// </summary>
        event Action<Cti.Tapi.CallInfoEventArgs> CallInfoChanged;

        /// <summary>
        /// Opens the lines; may take a while, callers run it off their own thread.
        /// </summary>
        void Initialize();
    }
}
