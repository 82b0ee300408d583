/*
 * Serves plugin management calls by forwarding them to the shared service factory: it reports the
 * plugins folder, lists plugins with their config, data and backup folders, and starts, stops or
 * rescans plugins by name.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMexApiV7::IxteMex.Api.Management;
using IxteMex.Common.Core;

#pragma warning disable 1591

namespace IxteMex.Api.V7.Management
{
    internal sealed class ManagementService : MarshalByRefObject, IManagementService
    {
        /// <summary>
        /// Read anew on each access, so every call uses whatever ServiceFactory.Instance holds at
        /// that moment.
        /// </summary>
        private static IServiceFactory Services => ServiceFactory.Instance;

        public ManagementService(IPluginHost plugin)
        {
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));
        }

        public override object InitializeLifetimeService()
        {
            // A null lease means .NET remoting never expires this object, so clients can keep
            // using their proxy.
            return null;
        }

        public string GetPluginsPath()
        {
            return ServiceProviderFactory.PluginsPath;
        }

        public IReadOnlyList<PluginInfo> GetPlugins()
        {
            var configsHomePath = HomePathHelper.PluginConfigsPath;
            var storageHomePath = HomePathHelper.PluginsDataStoragePath;
            var backupsHomePath = HomePathHelper.BackupsPath;
            // The first tuple item names each plugin's folders; for a first item A, configs go to
            // PluginConfigsPath/A, storage to PluginsDataStoragePath/A and backups to
            // BackupsPath/Plugins/A.
            return Services.FrontEntities.GetPluginInfos().Select(x => new PluginInfo(x.Item1, x.Item2, x.Item3, x.Item4, Path.Combine(configsHomePath, x.Item1), Path.Combine(storageHomePath, x.Item1), Path.Combine(backupsHomePath, "Plugins", x.Item1))).ToList();
        }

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
    }
}
