/*
 * Extends the agent device result with a nullable boolean Result. Every other constructor argument
 * goes unchanged to the AgentOkDeviceResult base.
 */
namespace Brarovo.Data
{
    using System;

    using Framework.Data;

    
    [DataClass("PowerDeviceChannelStateResult")]
    public class PowerDeviceChannelStateResult : AgentOkDeviceResult
    {
        /// <summary>
        /// Has three states: true, false, or null when no value is carried.
        /// </summary>
        private bool? result;

        protected PowerDeviceChannelStateResult() {}

        public PowerDeviceChannelStateResult(
            Guid? agentId,
            long localTime,
            string name,
            Guid? taskId,
            bool success,
            string message,
            bool warnings,
            Guid? deviceId,
            bool? result)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.result = result;
        }

        public bool? Result
        {
            get { return result; }
            set { result = value; }
        }
    }
}
