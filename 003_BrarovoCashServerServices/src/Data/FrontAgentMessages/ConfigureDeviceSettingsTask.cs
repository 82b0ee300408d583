using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Hands a cash register its device settings (front copy of AgentTasks.ConfigureDeviceSettingsTask).
    /// </summary>
    public class ConfigureDeviceSettingsTask : CashRegisterTask
    {
        // used for serialization
        private ConfigureDeviceSettingsTask()
        {
        }

        public List<ExternalDeviceSetting> Settings { get; set; }
    }
}
