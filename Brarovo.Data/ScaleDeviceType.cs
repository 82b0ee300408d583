using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public sealed class ScaleDeviceType : DeviceTypeBase
    {
        public ScaleDeviceType(IList<DriverSettingsItem> driverSettings)
            : base(DeviceType.SCALE_DEVICE, driverSettings)
        {
        }

        public override AgentDevice CreateDevice(Guid id, Guid? agentId, AgentDriver driver, string name)
        {
            return new ScaleDevice(id, new LocalizableValue(name), agentId, driver, null);
        }
    }
}
