using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMex.Api.Management;
using IxteMex.Common.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Extensions;
using Brarovo.CashServer.Services;
using PluginInfo = IxteMex.Api.Management.PluginInfo;

namespace IxteMex.Api.V10.Management
{
	/// <summary>
	/// Management endpoint for plugins. Every call forwards to the process-wide service factory.
	/// </summary>
	internal sealed class ManagementService : MarshalByRefObject, IManagementService
	{
		public ManagementService(IPluginHost plugin)
		{
			// The host argument is only null-checked and is not stored.
			if (plugin == null)
				throw new ArgumentNullException(nameof(plugin));
		}

		// Overriding this method permanently grants a sponsored reference to an remoted object
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Возвращает путь к папке с плагинами.
		/// </summary>
		public string GetPluginsPath()
		{
			return ServiceProviderFactory.PluginsPath;
		}

		/// <summary>
		/// Возвращает информацию об установленных плагинах.
		/// </summary>
		public IReadOnlyList<PluginInfo> GetPlugins()
		{
			// Per-plugin folders are built from the plugin's name, given as the first tuple item.
			// For a plugin "A", the backup folder is <backups>/Plugins/A.
			var configsHomePath = HomePathHelper.PluginConfigsPath;
			var storageHomePath = HomePathHelper.PluginsDataStoragePath;
			var backupsHomePath = HomePathHelper.BackupsPath;
			return
				Services.FrontEntities.GetPluginInfos()
					.Select(
						x =>
							new PluginInfo(x.Item1, x.Item2, x.Item3, x.Item4, Path.Combine(configsHomePath, x.Item1),
								Path.Combine(storageHomePath, x.Item1),
								Path.Combine(backupsHomePath, "Plugins", x.Item1)))
					.ToList();
		}

		/// <summary>
		/// Запускает плагины.
		/// </summary>
		public void StartPlugins(IReadOnlyCollection<string> pluginNames)
		{
			Services.Plugins.StartPlugins(pluginNames);
		}

		/// <summary>
		/// Останавливает плагины.
		/// </summary>
		public void StopPlugins(IReadOnlyCollection<string> pluginNames)
		{
			Services.Plugins.StopPlugins(pluginNames);
		}

		/// <summary>
		/// Сканирует плагины заново.
		/// </summary>
		public void RescanPlugins()
		{
			Services.Plugins.RescanPlugins();
		}

		private static IServiceFactory Services => ServiceFactory.Instance;
	}
}
