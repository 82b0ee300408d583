using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public sealed class PrinterDeviceType : DeviceTypeBase
    {
        public PrinterDeviceType(IList<DriverSettingsItem> driverSettings)
            : base(DeviceType.PRINTER_DEVICE, driverSettings)
        {
        }

        public override AgentDevice CreateDevice(Guid id, Guid? agentId, AgentDriver driver, string name)
        {
            return new PrinterDevice(id, new LocalizableValue(name), agentId, driver);
        }
    }
}
