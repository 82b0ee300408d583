using System;
using System.Collections.Generic;

namespace IxteMex.Api.V4.Data.Settings
{
    /// <summary>
    /// A plug-in's stored settings bound to one entity, with their version.
    /// </summary>
    [Serializable]
    public sealed class PluginSettings : IPluginSettings
    {
        private readonly List<ISetting> settings;

        public PluginSettings(Guid pluginKey, Guid? boundEntityId, int version, List<ISetting> settings)
        {
            PluginKey = pluginKey;
            BoundEntityId = boundEntityId;
            Version = version;
            this.settings = settings;
        }

        public Guid PluginKey { get; private set; }

        public Guid? BoundEntityId { get; private set; }

        public int Version { get; private set; }

        public IEnumerable<ISetting> GetSettings()
        {
            return settings;
        }
    }
}
