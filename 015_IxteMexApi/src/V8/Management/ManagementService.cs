extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMex.Api.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV8::IxteMex.Api.Management;
using IxteMex.Common.Core;
using ApiPluginInfo = IxteMexApiV8::IxteMex.Api.Management.PluginInfo;

namespace IxteMex.Api.V8.Management
{
	/// <summary>
	/// The constructor checks the host for null but never stores it; every call goes through the
	/// ServiceFactory singleton instead.
	/// </summary>
	sealed class ManagementService : MarshalByRefObject, IManagementService
	{
#if REPEAT_OF_ManagementService_ManagementService // a repeat: ManagementService.ManagementService is built in ManagementService.Plugins.cs
		public ManagementService(IPluginHost plugin)
		{
			if (plugin == null)
			{
				throw new ArgumentNullException(nameof(plugin));
			}
		}
#endif

#if REPEAT_OF_ManagementService_InitializeLifetimeService // a repeat: ManagementService.InitializeLifetimeService is built in ManagementService.Plugins.cs
		/// <summary>
		/// A null lease keeps this service alive for the whole remoting session.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
#endif

#if REPEAT_OF_ManagementService_GetPluginsPath // a repeat: ManagementService.GetPluginsPath is built in ManagementService.Plugins.cs
		public string GetPluginsPath()
		{
			return ServiceProviderFactory.PluginsPath;
		}
#endif

#if REPEAT_OF_ManagementService_GetPlugins // a repeat: ManagementService.GetPlugins is built in ManagementService.Plugins.cs
		public IReadOnlyList<ApiPluginInfo> GetPlugins()
		{
			var configsHomePath = HomePathHelper.PluginConfigsPath;
			var storageHomePath = HomePathHelper.PluginsDataStoragePath;
			var backupsHomePath = HomePathHelper.BackupsPath;

			// Each plugin's config, storage and backup paths are built from its name, Item1;
			// backups sit under an extra "Plugins" folder.
			return Services.FrontEntities.GetPluginInfos()
				.Select(x => new ApiPluginInfo(x.Item1, x.Item2, x.Item3, x.Item4,
					System.IO.Path.Combine(configsHomePath, x.Item1),
					System.IO.Path.Combine(storageHomePath, x.Item1),
					System.IO.Path.Combine(backupsHomePath, "Plugins", x.Item1)))
				.ToList();
		}
#endif

#if REPEAT_OF_ManagementService_StartPlugins // a repeat: ManagementService.StartPlugins is built in ManagementService.Plugins.cs
		public void StartPlugins(IReadOnlyCollection<string> pluginNames)
		{
			Services.Plugins.StartPlugins(pluginNames);
		}
#endif

#if REPEAT_OF_ManagementService_StopPlugins // a repeat: ManagementService.StopPlugins is built in ManagementService.Plugins.cs
		public void StopPlugins(IReadOnlyCollection<string> pluginNames)
		{
			Services.Plugins.StopPlugins(pluginNames);
		}
#endif

#if REPEAT_OF_ManagementService_RescanPlugins // a repeat: ManagementService.RescanPlugins is built in ManagementService.Plugins.cs
		public void RescanPlugins()
		{
			Services.Plugins.RescanPlugins();
		}
#endif

		private static IServiceFactory Services => ServiceFactory.Instance;
	}
}
