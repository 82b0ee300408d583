/*
 * Exposes plugin management to callers in another application domain through remoting. Each
 * request goes to the shared service factory's plugin service. The plugin list combines entries
 * from the front-entities service with per-plugin folders under the configured home paths, while
 * start, stop and rescan calls pass their arguments through unchanged.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMexApiV8::IxteMex.Api.Management;
using IxteMex.Common.Core;
using IServiceFactory = Brarovo.CashServer.Services.IServiceFactory;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using PluginInfo = IxteMexApiV8::IxteMex.Api.Management.PluginInfo;

namespace IxteMex.Api.V8.Management {
	internal sealed class ManagementService : MarshalByRefObject, IManagementService {

		public ManagementService(IPluginHost plugin) {
			if (plugin == null)
				throw new ArgumentNullException(nameof(plugin));
		}

	    /// <summary>
	    /// Returning null gives this remoting object no expiring lease, so remoting does not drop
	    /// it while callers still hold a reference.
	    /// </summary>
	    public override object InitializeLifetimeService() {
			return null;
		}

        public string GetPluginsPath() {
	        return ServiceProviderFactory.PluginsPath;
        }

		public IReadOnlyList<PluginInfo> GetPlugins() {
			var configsHomePath = HomePathHelper.PluginConfigsPath;
			var storageHomePath = HomePathHelper.PluginsDataStoragePath;
			var backupsHomePath = HomePathHelper.BackupsPath;
			// The first tuple element serves as the plugin's folder name: a plugin named A gets
			// configs/A, storage/A and backups/Plugins/A under the respective home paths.
			return Services.FrontEntities.GetPluginInfos()
				.Select(x => new PluginInfo(x.Item1, x.Item2, x.Item3, x.Item4,
					Path.Combine(configsHomePath, x.Item1),
					Path.Combine(storageHomePath, x.Item1),
					Path.Combine(backupsHomePath, "Plugins", x.Item1)))
				.ToList();
		}

		public void StartPlugins(IReadOnlyCollection<string> pluginNames) {
			Services.Plugins.StartPlugins(pluginNames);
		}

		public void StopPlugins(IReadOnlyCollection<string> pluginNames) {
			Services.Plugins.StopPlugins(pluginNames);
		}

		public void RescanPlugins() {
			Services.Plugins.RescanPlugins();
		}

		/// <summary>
		/// Read on every access rather than cached, so each call uses whatever instance the factory
		/// currently holds.
		/// </summary>
		private static IServiceFactory Services => ServiceFactory.Instance;
	}
}
