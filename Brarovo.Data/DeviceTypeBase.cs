using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// A kind of agent device in <see cref="DeviceHierarchy"/>: its Java device name (the
    /// <see cref="DeviceSettings.JavaDevice"/> key), the models it offers and how to make a device of it.
    /// </summary>
    public abstract class DeviceTypeBase
    {
        protected DeviceTypeBase(DeviceType deviceType, IList<DriverSettingsItem> driverSettings)
        {
            JavaDevice = deviceType.DeviceTypeName;
            DriverSettings = driverSettings;
        }

        public string JavaDevice { get; }

        public IList<DriverSettingsItem> DriverSettings { get; }

        /// <summary>
        /// Makes a new device of this kind on the given agent, driven by <paramref name="driver"/>.
        /// </summary>
        public abstract AgentDevice CreateDevice(Guid id, Guid? agentId, AgentDriver driver, string name);
    }
}
