using Brarovo.Framework.Common;
using Brarovo.Framework.Xml;
using IxteMex.Common.Core;

namespace Brarovo.CashServer.Configs
{
    /// <summary>
    /// The config read before the programs build their host (the experimental API switches).
    /// </summary>
    public static class ConfigUtils
    {
        /// <summary>
        /// Reads config.xml, or the shipped default config when there is none, as
        /// <see cref="SerializableConfig.Load"/> does, but saves nothing and throws nothing: the
        /// config is null when neither file gives one (missing, corrupt or unreadable), and the
        /// state tells which. SerializableConfig.Load reports a corrupt file later, at startup.
        /// </summary>
        public static (SerializableConfig, LoadState) PreloadConfig(LogWrapper logWrapper)
        {
            var state = ObjectStateSaver.LoadObject(HomePathHelper.ConfigFile, out SerializableConfig config);
            if (state == LoadState.Missing)
            {
                state = ObjectStateSaver.LoadObject(HomePathHelper.DefaultConfigFile, out config);
            }

            if (state != LoadState.Success)
            {
                logWrapper.Log.WarnFormat("Config not preloaded ({0}): the program starts with the default settings.", state);
                config = null;
            }

            return (config, state);
        }
    }
}
