using System;
using IxteMex.Api.Data.Settings;
using log4net;

namespace IxteMex.Api
{
    /// <summary>
    /// What a running plug-in reaches its host through: the services the host gave it, its log and
    /// the way to stop itself. The plug-in host process sets it up before it creates the plug-in.
    /// </summary>
    public static class PluginContext
    {
        private static Action<string> shutdown;

        /// <summary>
        /// The services the host gives the plug-in (the operation, notification and integration
        /// services, and the internal ones of this version).
        /// </summary>
        public static IServiceProvider Services { get; private set; }

        public static ILog Log { get; private set; }

        public static IOperationService Operations => (IOperationService)Services.GetService(typeof(IOperationService));

        public static INotificationService Notifications => (INotificationService)Services.GetService(typeof(INotificationService));

        public static IPluginIntegrationService Integration => (IPluginIntegrationService)Services.GetService(typeof(IPluginIntegrationService));

        /// <summary>
        /// Called by the plug-in host process once it has connected to the host, before the plug-in
        /// is created; <paramref name="shutdownPlugin"/> stops the plug-in with the reason given.
        /// </summary>
        public static void Initialize(IServiceProvider services, ILog log, Action<string> shutdownPlugin)
        {
            Services = services ?? throw new ArgumentNullException(nameof(services));
            Log = log ?? throw new ArgumentNullException(nameof(log));
            shutdown = shutdownPlugin ?? throw new ArgumentNullException(nameof(shutdownPlugin));
        }

        /// <summary>
        /// Asks the host to stop this plug-in; the reason is logged by the host.
        /// </summary>
        public static void Shutdown(string reason)
        {
            shutdown(reason);
        }
    }
}
