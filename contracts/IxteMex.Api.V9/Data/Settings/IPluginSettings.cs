using System;

namespace IxteMex.Api.Data.Settings
{
    public interface IPluginSettings
    {
        string PluginKey { get; }
        Guid BoundEntityId { get; }
        object Version { get; }
        object GetSettings();
    }
}
