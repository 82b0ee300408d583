/*
 * Gives remote callers plugin management: listing plugins with their folders, starting and
 * stopping plugins by name, and rescanning. Every call is forwarded to the process-wide service
 * factory. GetPlugins turns each stored plugin record into a PluginInfo with three folder paths
 * built under the home folders. For example, a plugin named Foo gets configs\Foo, storage\Foo and
 * backups\Plugins\Foo.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Management
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Brarovo.CashServer.Services;
    using IxteMexApiV10::IxteMex.Api.Management;
    using IxteMex.Common.Core;

    /// <summary>
    /// Manages plugins.
    /// </summary>
    internal sealed class ManagementService : MarshalByRefObject, IManagementService
    {
        #region Constructors

        public ManagementService(Ipc.IPluginHost plugin)
        {
            // A null plugin host is rejected at construction.
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));
        }

        #endregion

        #region Base class overrides

        /// <summary>
        /// Returning null gives an infinite remoting lease, so lease expiry never disconnects this
        /// object while remote callers hold it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        #region Services
        /// <summary>
        /// Reads ServiceFactory.Instance each time the property is used.
        /// </summary>
        private static IServiceFactory Services { get { return ServiceFactory.Instance; } }
        #endregion

        #region IManagementService members

        public string GetPluginsPath()
        {
            return Common.ServiceProviderFactory.PluginsPath;
        }

        public IReadOnlyList<PluginInfo> GetPlugins()
        {
            // The three home folders are read once per call and shared by every entry in the
            // result.
            var configsHomePath = HomePathHelper.PluginConfigsPath;
            var storageHomePath = HomePathHelper.PluginsDataStoragePath;
            var backupsHomePath = HomePathHelper.BackupsPath;

            // ToList builds the whole list here, so the caller receives finished entries and no
            // deferred query.
            return Services.FrontEntities.GetPluginInfos()
                .Select(x => new PluginInfo
                (
                    x.Name,
                    x.Type,
                    x.Version,
                    x.SyncRevision,
                    Path.Combine(configsHomePath, x.Name),
                    Path.Combine(storageHomePath, x.Name),
                    Path.Combine(backupsHomePath, "Plugins", x.Name)
                ))
                .ToList();
        }

        /// <summary>
        /// The name collection is passed on unchanged; handling of null, unknown or duplicate names
        /// is left to the plugin service.
        /// </summary>
        public void StartPlugins(IReadOnlyCollection<string> pluginNames)
        {
            Services.Plugins.StartPlugins(pluginNames);
        }

        public void StopPlugins(IReadOnlyCollection<string> pluginNames)
        {
            Services.Plugins.StopPlugins(pluginNames);
        }

        public void RescanPlugins()
        {
            Services.Plugins.RescanPlugins();
        }
        #endregion
    }
}
