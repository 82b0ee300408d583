/*
 * Declares the diagnostics contract: whether the application may be used (with a message when it
 * may not), the setup status, resetting terminal synchronization, restarts, restart and shutdown
 * events, and an observable stream of diagnostic message batches.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    public interface IDiagnosticsService : IInitable
    {
        event RestartRequiredEventHandler RestartRequired;
        event ShutdownRequiredEventHandler ShutdownRequired;

        bool CanUseApplication(out string message);

        CashServerSetupStatus GetSetupStatus();

        void ResetTerminalSynchronization();

        /// <summary>
        /// Same reset as above, with a reason text attached.
        /// </summary>
        void ResetTerminalSynchronization(string reason);

        void RestartCrashedApplication(int exitCode);

        /// <summary>
        /// useAutoRestartTimeout defaults to true. RestartCrashedApplication instead takes the
        /// process exit code.
        /// </summary>
        void RestartApplication(string reason, bool useAutoRestartTimeout = true);

        IObservable<IReadOnlyCollection<DiagnosticMessage>> DiagnosticMessages { get; }
    }
}
