/*
 * Serves plugin management requests by delegating to the cash server's service factory. Plugin
 * start, stop and rescan calls are passed straight through. The plugin list is built by combining
 * each plugin name with the configured home folders.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Management
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using Brarovo.CashServer.Services;
	using Common;
	using Ipc;
	using IxteMex.Common.Core;
	using IxteMexApiV7::IxteMex.Api.Management;
	using PluginInfo = IxteMexApiV7::IxteMex.Api.Management.PluginInfo;

	/// <summary>
	/// Plugin management service implementation.
	/// </summary>
	internal sealed class ManagementService : MarshalByRefObject, IManagementService
	{
		/// <summary>
		/// The factory singleton is looked up on each access instead of being cached.
		/// </summary>
		private static IServiceFactory Services => Brarovo.CashServer.Services.ServiceFactory.Instance;

		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Creates an instance of ManagementService
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="plugin"/> is null.</exception>
		public ManagementService(IPluginHost plugin)
		{
			// The host must be non-null, although the constructor does not keep it.
			if (plugin == null)
			{
				throw new ArgumentNullException("plugin");
			}
		}

		#region IManagementService Members

		public string GetPluginsPath()
		{
			return ServiceProviderFactory.PluginsPath;
		}

		public IReadOnlyList<PluginInfo> GetPlugins()
		{
			// The three roots are read once per call and shared by every entry.
			var configsHomePath = HomePathHelper.PluginConfigsPath;
			var storageHomePath = HomePathHelper.PluginsDataStoragePath;
			var backupsHomePath = HomePathHelper.BackupsPath;

			// Item1 is used as the folder name under each root, and backups sit one level deeper.
			// For example, a plugin named Demo gets its backup folder at backups root, then
			// Plugins, then Demo. ToList builds the list once, before it is returned.
			return Services.FrontEntities.GetPluginInfos()
				.Select(x => new PluginInfo(x.Item1, x.Item2, x.Item3, x.Item4, Path.Combine(configsHomePath, x.Item1), Path.Combine(storageHomePath, x.Item1), Path.Combine(backupsHomePath, "Plugins", x.Item1))).ToList();
		}

		public void StartPlugins(IReadOnlyCollection<string> pluginNames)
		{
			// Names pass through unchanged, so how empty or duplicate names are handled is up to
			// the plugins service.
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
