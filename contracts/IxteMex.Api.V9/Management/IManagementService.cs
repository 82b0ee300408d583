using System.Collections.Generic;

namespace IxteMex.Api.Management
{
    public interface IManagementService
    {
        IReadOnlyList<PluginInfo> GetPlugins();
        string GetPluginsPath();
        void StartPlugins(IReadOnlyCollection<string> pluginNames);
        void StopPlugins(IReadOnlyCollection<string> pluginNames);
        void RescanPlugins();
    }
}
