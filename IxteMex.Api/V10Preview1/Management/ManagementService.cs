/*
 * Exposes plugin management to a remote caller. Each call is forwarded to the process-wide service
 * factory, and plugin records are built with their folder paths. The constructor only rejects a
 * null host and keeps no reference to it, so no member depends on the host.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMexApiV10Preview1::IxteMex.Api.Management;
using IxteMex.Common.Core;
using PluginInfo = IxteMexApiV10Preview1::IxteMex.Api.Management.PluginInfo;

namespace IxteMex.Api.V10Preview1.Management
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed class ManagementService : MarshalByRefObject, IManagementService
	{
		private static IServiceFactory Services => ServiceFactory.Instance;

		public ManagementService(IPluginHost plugin)
		{
			if (plugin == null) throw new ArgumentNullException("plugin");
		}

		/// <summary>
		/// A null lease means remoting never expires this object while it sits idle between remote
		/// calls.
		/// </summary>
		public override object InitializeLifetimeService()
		{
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

			// Items 1 to 4 pass through in order, and Item1 also names the folders: for a plugin
			// "Foo", configs go to configs/Foo, storage to storage/Foo and backups to
			// backups/Plugins/Foo.
			return Services.FrontEntities.GetPluginInfos()
				.Select(x => new PluginInfo(x.Item1, x.Item2, x.Item3, x.Item4,
					Path.Combine(configsHomePath, x.Item1), Path.Combine(storageHomePath, x.Item1),
					Path.Combine(backupsHomePath, "Plugins", x.Item1)))
				.ToList();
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
