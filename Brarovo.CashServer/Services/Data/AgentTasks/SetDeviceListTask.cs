/*
 * Agent configuration task that carries a device list, stored as passed. Each instance gets a
 * fresh Guid id, a success flag of true, and a device id that defaults to null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    public sealed class SetDeviceListTask : AgentConfigTask
    {
        private SetDeviceListTask() { }

        public SetDeviceListTask(List<AgentDeviceItem> devices, Guid? deviceId = null) : base(true, Guid.NewGuid(), deviceId)
        {
            Devices = devices;
        }

        public List<AgentDeviceItem> Devices { get; private set; }
    }
}
