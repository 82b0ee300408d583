/*
 * Declares the client contract for server upgrades. It covers building a ServerUpgradeReport,
 * recording a terminal's upgrade state, and sending the server's upgrade state and settings. Each
 * operation has a call-object, a callback and a Task form.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IServerUpgradeService
    {
        IServiceMethodCall<ServerUpgradeReport> BuildUpgradeReport();
        IServiceMethodCall<object> UpdateTerminalUpgradeState(TerminalUpgradeState state);
        /// <summary>
        /// The state and the settings are each wrapped in ByValue and sent together in one call.
        /// The result type is object, so only completion is reported.
        /// </summary>
        IServiceMethodCall<object> UpdateUpgradeSettings(ByValue<ServerUpgradeState> state, ByValue<ServerUpgradeSettings> settings);

        void BuildUpgradeReport(AsyncErrorHandler errorHandler, Action<ServerUpgradeReport> resultHandler);
        System.Threading.Tasks.Task<ServerUpgradeReport> BuildUpgradeReport(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// As a no-result operation, its resultHandler is a plain Action that only signals
        /// completion.
        /// </summary>
        void UpdateTerminalUpgradeState(TerminalUpgradeState state, AsyncErrorHandler errorHandler, Action resultHandler);
        System.Threading.Tasks.Task<object> UpdateTerminalUpgradeState(TerminalUpgradeState state, object asyncState, TimeSpan? requestTimeout = null);
        void UpdateUpgradeSettings(ByValue<ServerUpgradeState> state, ByValue<ServerUpgradeSettings> settings, AsyncErrorHandler errorHandler, Action resultHandler);
        System.Threading.Tasks.Task<object> UpdateUpgradeSettings(ByValue<ServerUpgradeState> state, ByValue<ServerUpgradeSettings> settings, object asyncState, TimeSpan? requestTimeout = null);
    }
}
