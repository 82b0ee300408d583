using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Settings
{
    public interface IPluginSettings
    {
        IReadOnlyList<ISetting> GetSettings();
        Guid PluginKey { get; }
        Guid? BoundEntityId { get; }
        int Version { get; }
    }
}
