using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Settings
{
    /// <summary>
    /// A plug-in's settings bound to one entity, versioned for optimistic updates.
    /// </summary>
    public interface IPluginSettings
    {
        Guid PluginKey { get; }
        Guid? BoundEntityId { get; }
        int Version { get; }
        IEnumerable<ISetting> GetSettings();
    }
}
