using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public sealed class PowerDeviceType : DeviceTypeBase
    {
        public PowerDeviceType(IList<DriverSettingsItem> driverSettings)
            : base(DeviceType.POWER_DEVICE, driverSettings)
        {
        }

        public override AgentDevice CreateDevice(Guid id, Guid? agentId, AgentDriver driver, string name)
        {
            return new PowerDevice(id, new LocalizableValue(name), agentId, driver);
        }
    }
}
