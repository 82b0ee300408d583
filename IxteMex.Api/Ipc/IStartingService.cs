using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// Starts and restarts the host processes of plugins.
    /// </summary>
    public interface IStartingService : IDisposable
    {
        void Start(string assemblyPath, string className, string pluginName, string pluginVersion, int? licenseModuleId,
            RecoveryOptions recoveryOptions);

        void TryRestartOnCrash(int processId, string pluginName, TimeSpan? customMinUptime = null);

        void WaitStartingPlugins(IReadOnlyCollection<string> pluginNames);

        void OnPluginConnected(int processId, string pluginName);

        Process GetHostProcess(int processId, string pluginName);
    }
}
