using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public sealed class CustomerDisplayDeviceType : DeviceTypeBase
    {
        public CustomerDisplayDeviceType(IList<DriverSettingsItem> driverSettings)
            : base(DeviceType.CUSTOMER_DISPLAY, driverSettings)
        {
        }

        public override AgentDevice CreateDevice(Guid id, Guid? agentId, AgentDriver driver, string name)
        {
            return new CustomerDisplayDevice(id, new LocalizableValue(name), agentId, driver, null);
        }
    }
}
