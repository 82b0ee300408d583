/*
 * Immutable result of a plugin search that pairs the plugin descriptions found with a
 * PluginEnvironment. Only the plugin collection is checked for null.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Plugins
{
    public sealed class SearchResult
    {
        private readonly IReadOnlyCollection<PluginInfo> pluginInfos;

        private readonly PluginEnvironment environment;

        internal SearchResult(IReadOnlyCollection<PluginInfo> pluginInfos, PluginEnvironment environment)
        {
            if (pluginInfos == null) throw new ArgumentNullException("pluginInfos");
            this.pluginInfos = pluginInfos;
            this.environment = environment;
        }

        internal IReadOnlyCollection<PluginInfo> PluginInfos
        {
            get { return pluginInfos; }
        }

        internal PluginEnvironment Environment
        {
            get { return environment; }
        }
    }
}
