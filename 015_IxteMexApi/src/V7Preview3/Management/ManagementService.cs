/*
 * Exposes plugin management to remote callers. It reports the plugin folder and lists installed
 * plugins with their config, data and backup directories. It also forwards start, stop and rescan
 * requests to the cash server's plugin service. Every call goes through the ServiceFactory
 * singleton, which is read afresh on each access, and the instance keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMex.Common.Core;
using IxteMex.Common.Print;
using IxteMex.Api.Management;
using IxteMex.Api.V7Preview3.Delivery;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V7Preview3.Management
{
    /// <summary>
    /// Provides program interface for managing IxteMex.Api (PluginFrame) and plugins.
    /// </summary>
    internal sealed class ManagementService : MarshalByRefObject, IManagementService
    {
        /// <summary>
        /// Returning null gives the remoting object an unlimited lease, so it is not collected
        /// while remote proxies still refer to it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagementService"/> class.
        /// </summary>
        /// <param name="plugin">The plugin host.</param>
        public ManagementService(IPluginHost plugin)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException(nameof(plugin));
            }
        }

        public string GetPluginsPath()
        {
            return ServiceProviderFactory.PluginsPath;
        }

        public IReadOnlyList<PluginInfo> GetPlugins()
        {
            // Each directory is the matching home path combined with the plugin key from Item1.
            // Backups get an extra Plugins level, so key K maps to backupsHomePath/Plugins/K.
            var configsHomePath = HomePathHelper.PluginConfigsPath;
            var storageHomePath = HomePathHelper.PluginsDataStoragePath;
            var backupsHomePath = HomePathHelper.BackupsPath;

            return Services.FrontEntities.GetPluginInfos()
                .Select(x => new PluginInfo(
                    pluginKey: x.Item1,
                    pluginName: x.Item2,
                    assemblyVersion: x.Item3,
                    comparableApiVersion: x.Item4,
                    pluginConfigDirectory: Path.Combine(configsHomePath, x.Item1),
                    pluginDataStorageDirectory: Path.Combine(storageHomePath, x.Item1),
                    pluginBackupsStorageDirectory: Path.Combine(backupsHomePath, "Plugins", x.Item1))
                ).ToList();
        }

        /// <summary>
        /// The names are passed through unchanged, with no check here.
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
        private static CashServer.Services.IServiceFactory Services => CashServer.Services.ServiceFactory.Instance;
    }
}
