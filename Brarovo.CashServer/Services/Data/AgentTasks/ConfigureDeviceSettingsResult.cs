using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Result of writing settings to a cash register: whether they were applied.
    /// </summary>
    public sealed class ConfigureDeviceSettingsResult : AgentOkDeviceResult
    {
        [Obsolete]
        private ConfigureDeviceSettingsResult()
        {
        }

        public ConfigureDeviceSettingsResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
            bool warnings, Guid? deviceId, bool isSettingsConfigured)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            IsSettingsConfigured = isSettingsConfigured;
        }

        public bool IsSettingsConfigured { get; private set; }
    }
}
