/*
 * Gives a remote caller control over the server's plugins by forwarding each call to the shared
 * service factory. It reports the plugins folder, lists plugins with their config, data-storage
 * and backup folders, and starts, stops or rescans plugins by name. The constructor only
 * null-checks the host and keeps no state.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Brarovo.CashServer.Services;
using IxteMex.Common.Core;

namespace IxteMex.Api.V7.Management;

using ApiPluginInfo = Api.Management.PluginInfo;

sealed class ManagementService : MarshalByRefObject, Api.Management.IManagementService
{
    public ManagementService(Api.Ipc.IPluginHost plugin)
    {
        if (plugin == null) {
            throw new ArgumentNullException("plugin");
        }
    }
    
    /// <summary>
    /// Returning null gives this remoting object an infinite lease, so the caller's proxy never
    /// expires.
    /// </summary>
    public override object InitializeLifetimeService()
    {
        return null;
    }

    public string GetPluginsPath()
    {
        return Api.Common.ServiceProviderFactory.PluginsPath;
    }

    public IReadOnlyList<ApiPluginInfo> GetPlugins()
    {
        var configsHomePath = HomePathHelper.PluginConfigsPath;
        var storageHomePath = HomePathHelper.PluginsDataStoragePath;
        var backupsHomePath = HomePathHelper.BackupsPath;
        // The first tuple item names each folder, so an item "X" gets backups at
        // BackupsPath/Plugins/X.
        return Services.FrontEntities.GetPluginInfos().Select(x => new ApiPluginInfo(x.Item1, x.Item2, x.Item3, x.Item4, Path.Combine(configsHomePath, x.Item1), Path.Combine(storageHomePath, x.Item1), Path.Combine(backupsHomePath, "Plugins", x.Item1))).ToList();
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
    
    /// <summary>
    /// The factory instance is read again on every access and never cached here.
    /// </summary>
    static IServiceFactory Services =>
        ServiceFactory.Instance;
}
