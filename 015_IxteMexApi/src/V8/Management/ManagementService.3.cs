extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMexApiV8::IxteMex.Api.Management;
using IxteMex.Common.Core;

namespace IxteMex.Api.V8.Management
{
  /// <summary>
  /// Сервис управления плагинами.
  /// </summary>
  internal sealed class ManagementService : MarshalByRefObject, IManagementService
  {
#if REPEAT_OF_ManagementService_ManagementService // a repeat: ManagementService.ManagementService is built in ManagementService.Plugins.cs
    /// <summary>
    /// The host only has to be non-null; it is not kept, and all work goes through the shared
    /// service factory.
    /// </summary>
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
    /// A null lease means the remoting object lives until its process ends, so clients holding it
    /// never hit an expired lease.
    /// </summary>
    public override object? InitializeLifetimeService()
    {
      /* Неограниченное время жизни, т.к. этот объект вернётся сразу же юзеру */
      return null;
    }
#endif

#if REPEAT_OF_ManagementService_GetPluginsPath // a repeat: ManagementService.GetPluginsPath is built in ManagementService.Plugins.cs
    /// <summary>Обработчик скрипта ЦКС, получающий информацию о путях к папкам плагинов агента.</summary>
    /// <returns>Path к папке плагинов.</returns>
    public string? GetPluginsPath()
    {
      return ServiceProviderFactory.PluginsPath;
    }
#endif

#if REPEAT_OF_ManagementService_GetPlugins // a repeat: ManagementService.GetPlugins is built in ManagementService.Plugins.cs
    /// <summary>Обработчик скрипта ЦКС, получающий информацию загруженных библиотеках плагинов.</summary>
    /// <returns>Информация о файлах плагинов.</returns>
    public IReadOnlyList<PluginInfo> GetPlugins()
    {
      // All three home paths are read once, so every entry in the list uses the same roots.
      string configsHomePath = HomePathHelper.PluginConfigsPath;
      string storageHomePath = HomePathHelper.PluginsDataStoragePath;
      string backupsHomePath = HomePathHelper.BackupsPath;

      // Each folder ends with the module name, for example the configs root plus "Plugins" gives
      // one folder per module; backups add a "Plugins" level.
      return Services.FrontEntities.GetPluginInfos().Select(x =>
        new PluginInfo(x.pluginName, x.fileName, x.title, x.version,
          Path.Combine(configsHomePath, x.pluginName),
          Path.Combine(storageHomePath, x.pluginName),
          Path.Combine(backupsHomePath, "Plugins", x.pluginName))).ToList();
    }
#endif

#if REPEAT_OF_ManagementService_StartPlugins // a repeat: ManagementService.StartPlugins is built in ManagementService.Plugins.cs
    /// <summary>
    /// The names are passed on unchecked; unknown names, duplicates and empty lists are handled by
    /// the plugin service.
    /// </summary>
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

    /// <summary>
    /// Read on each use, so calls always reach the current factory instance.
    /// </summary>
    private static IServiceFactory Services
    {
      get { return Brarovo.CashServer.Services.ServiceFactory.Instance; }
    }
  }
}
