using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Result of a cash register's search for its own settings: the settings it found.
    /// </summary>
    public sealed class AutosearchDeviceSettingsResult : AgentOkDeviceResult
    {
        [Obsolete]
        private AutosearchDeviceSettingsResult()
        {
        }

        public AutosearchDeviceSettingsResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
            bool warnings, Guid? deviceId, List<ExternalDeviceSetting> settings)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            Settings = settings;
        }

        public List<ExternalDeviceSetting> Settings { get; private set; }
    }
}
