using System.Collections.Generic;

namespace IxteMex.Api.Management
{
    public interface IManagementService
    {
        string GetPluginsPath();
        IReadOnlyList<PluginInfo> GetPlugins();
        void StartPlugins(IReadOnlyCollection<string> pluginNames);
        void StopPlugins(IReadOnlyCollection<string> pluginNames);
        void RescanPlugins();
    }
}
