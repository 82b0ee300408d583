using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Settings
{
    public interface IPluginSettings
    {
        Guid PluginKey { get; }
        Guid? BoundEntityId { get; }
        int Version { get; }
        IReadOnlyList<ISetting> GetSettings();
    }
}
