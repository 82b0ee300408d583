using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public sealed class CashDrawerDeviceType : DeviceTypeBase
    {
        public CashDrawerDeviceType(IList<DriverSettingsItem> driverSettings)
            : base(DeviceType.CASH_DRAWER_DEVICE, driverSettings)
        {
        }

        public override AgentDevice CreateDevice(Guid id, Guid? agentId, AgentDriver driver, string name)
        {
            return new CashDrawerDevice(id, new LocalizableValue(name), agentId, driver);
        }
    }
}
