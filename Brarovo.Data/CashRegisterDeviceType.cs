using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public sealed class CashRegisterDeviceType : DeviceTypeBase
    {
        public CashRegisterDeviceType(IList<DriverSettingsItem> driverSettings)
            : base(DeviceType.CASH_REGISTER, driverSettings)
        {
        }

        public override AgentDevice CreateDevice(Guid id, Guid? agentId, AgentDriver driver, string name)
        {
            return new CashRegister(id, new LocalizableValue(name), agentId, driver, 0, 0, CashRegisterConnectingStatus.DISCONNECTED, null, null);
        }
    }
}
