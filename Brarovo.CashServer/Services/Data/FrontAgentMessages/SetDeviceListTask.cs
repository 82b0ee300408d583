/*
 * Agent configuration task carrying a device list. Every instance is created as successful with a
 * fresh task id, and it stores the same list reference that was passed in.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    public class SetDeviceListTask : AgentConfigTask
    {
        public List<AgentDeviceItem> Devices { get; private set; }

        private SetDeviceListTask()
        {
        }

        public SetDeviceListTask(List<AgentDeviceItem> devices, Guid? deviceId = null) : base(true, Guid.NewGuid(), deviceId)
        {
            Devices = devices;
        }
    }
}
