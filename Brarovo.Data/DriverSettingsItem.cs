using System;

namespace Brarovo.Data
{
    /// <summary>
    /// One model a device type offers: how to make its driver and that driver's starting settings
    /// (null settings for a driver that takes none).
    /// </summary>
    public sealed class DriverSettingsItem
    {
        public DriverSettingsItem(Func<AgentDriver> createDriverDelegate, Func<DeviceSettings> createDriverSettingsDelegate)
        {
            CreateDriverDelegate = createDriverDelegate;
            CreateDriverSettingsDelegate = createDriverSettingsDelegate;
        }

        public Func<AgentDriver> CreateDriverDelegate { get; }

        public Func<DeviceSettings> CreateDriverSettingsDelegate { get; }
    }
}
