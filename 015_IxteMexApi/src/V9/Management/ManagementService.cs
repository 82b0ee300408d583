extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMexApiV9::IxteMex.Api.Management;
using IxteMex.Common.Core;

namespace IxteMex.Api.V9.Management
{
	/// <summary>
	/// V9
	/// Службы управления RMS
	/// </summary>
	internal sealed class ManagementService : MarshalByRefObject, IManagementService
	{
#if REPEAT_OF_ManagementService_ManagementService // a repeat: ManagementService.ManagementService is built in ManagementService.Plugins.cs
		/// <summary>
		/// The plugin host only has to be non-null. It is not stored, and every member works
		/// through the shared service factory instead.
		/// </summary>
		public ManagementService(IPluginHost plugin)
		{
			if (plugin == null)
			{
				throw new ArgumentNullException("plugin");
			}
		}
#endif

		#region IManagementService

#if REPEAT_OF_ManagementService_InitializeLifetimeService // a repeat: ManagementService.InitializeLifetimeService is built in ManagementService.Plugins.cs
		/// <summary>
		/// Время жизни объекта не ограничивается
		/// </summary>
		/// <returns>Всегда null</returns>
		public override object InitializeLifetimeService()
		{
			// вернуть lease с бесконечным временем жизни
			return null;
		}
#endif

#if REPEAT_OF_ManagementService_GetPluginsPath // a repeat: ManagementService.GetPluginsPath is built in ManagementService.Plugins.cs
		/// <summary>
		/// Полуить путь к папке с плагинами
		/// </summary>
		public string GetPluginsPath()
		{
			return ServiceProviderFactory.PluginsPath;
		}
#endif

#if REPEAT_OF_ManagementService_GetPlugins // a repeat: ManagementService.GetPlugins is built in ManagementService.Plugins.cs
		/// <summary>
		/// Получить информацию о плагинах
		/// </summary>
		public IReadOnlyList<PluginInfo> GetPlugins()
		{
			// The three home paths are read once, so every plugin in the list is built from the
			// same roots.
			string configsHomePath = HomePathHelper.PluginConfigsPath;
			string storageHomePath = HomePathHelper.PluginsDataStoragePath;
			string backupsHomePath = HomePathHelper.BackupsPath;
			// For a plugin named "X" the config path is configsHomePath\X, the storage path is
			// storageHomePath\X, and the backup path is backupsHomePath\Plugins\X. Only backups
			// get the extra "Plugins" level.
			var plugins =
				Services.FrontEntities.GetPluginInfos()
					.Select(x => new PluginInfo(
									 x.Name, x.Hash, x.Directory, x.StopPriority,
									 Path.Combine(configsHomePath, x.Name),
									 Path.Combine(storageHomePath, x.Name),
									 Path.Combine(backupsHomePath, "Plugins", x.Name)
								 ))
					.ToList();
			// The list is materialized before it is returned, so the remote caller gets a finished
			// list of plugin infos rather than a deferred query.
			return plugins;
		}
#endif

#if REPEAT_OF_ManagementService_StartPlugins // a repeat: ManagementService.StartPlugins is built in ManagementService.Plugins.cs
		/// <summary>
		/// Запустить плагины
		/// </summary>
		/// <param name="pluginNames">Имена плагинов</param>
		public void StartPlugins(IReadOnlyCollection<string> pluginNames)
		{
			Services.Plugins.StartPlugins(pluginNames);
		}
#endif

#if REPEAT_OF_ManagementService_StopPlugins // a repeat: ManagementService.StopPlugins is built in ManagementService.Plugins.cs
		/// <summary>
		/// Остановить плагины
		/// </summary>
		/// <param name="pluginNames">Имена плагинов</param>
		public void StopPlugins(IReadOnlyCollection<string> pluginNames)
		{
			Services.Plugins.StopPlugins(pluginNames);
		}
#endif

#if REPEAT_OF_ManagementService_RescanPlugins // a repeat: ManagementService.RescanPlugins is built in ManagementService.Plugins.cs
		/// <summary>
		/// Перезагрузить доступные плагины
		/// </summary>
		public void RescanPlugins()
		{
			Services.Plugins.RescanPlugins();
		}
#endif

		#endregion

		/// <summary>
		/// The instance is looked up again on every access and not cached, so the calls always
		/// reach whatever ServiceFactory.Instance currently holds.
		/// </summary>
		private static IServiceFactory Services
		{
			get
			{
				return ServiceFactory.Instance;
			}
		}
	}
}
