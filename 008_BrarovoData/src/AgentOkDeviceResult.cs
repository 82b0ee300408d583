/*
 * A successful agent result that also names the device it concerns. Everything else, including the
 * reply built by Process, comes from AgentOkResult, so the visitor receives it through the
 * AgentOkResult overload.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AgentOkDeviceResult")]
    public class AgentOkDeviceResult : AgentOkResult
    {
        /// <summary>
        /// Nullable, so a result may name no device; the RPC constructor leaves it null.
        /// </summary>
        private Guid? deviceId;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AgentOkDeviceResult()
        {
        }

        public AgentOkDeviceResult(Guid? agentId, long localTime, string name, Guid? taskId,
            bool success, string message, bool warnings, Guid? deviceId)
            : base(agentId, localTime, name, taskId, success, message, warnings)
        {
            this.deviceId = deviceId;
        }

        public Guid? DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }
    }
}
