/*
 * Holds a process-wide flag, set by Initialize, that tells whether IPC mode is switched on.
 */
using System.Runtime.Remoting.Messaging;

using log4net;

namespace Brarovo.CashServer.Sync
{
    internal static class LongPollingRequestContextState
    {
        internal static bool IsIpcMode;

        internal static void Initialize(bool enableExperimentalInternalApi)
        {
            IsIpcMode = enableExperimentalInternalApi;
        }
    }
}
