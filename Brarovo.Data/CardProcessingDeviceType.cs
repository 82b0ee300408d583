using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public sealed class CardProcessingDeviceType : DeviceTypeBase
    {
        public CardProcessingDeviceType(IList<DriverSettingsItem> driverSettings)
            : base(DeviceType.CARD_PROCESSING, driverSettings)
        {
        }

        public override AgentDevice CreateDevice(Guid id, Guid? agentId, AgentDriver driver, string name)
        {
            return new CardProcessingDevice(id, new LocalizableValue(name), agentId, driver);
        }
    }
}
