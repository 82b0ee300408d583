using IxteMex.Api.Ipc;

namespace IxteMex.Api.Modularity
{
    /// <summary>
    /// What a plugin host process calls on the service, over .NET Remoting or an RPC channel.
    /// </summary>
    public interface IPluginHostingService
    {
        /// <summary>
        /// Registers the host process of a plugin; throws <see cref="ConnectionDeniedException"/> when
        /// the plugin may not run (no licence, already connected, not started by the service).
        /// </summary>
        ConnectionInfo Connect(int processId, int licenseModuleId, string pluginName, string pluginVersion,
            IShutdownSignal shutdownSignal);

        /// <summary>
        /// Tells the service why the host is about to crash, for the record made when it exits.
        /// </summary>
        void ReportCrashReason(int processId, string pluginName, PluginCrashInfo crashInfo);
    }
}
