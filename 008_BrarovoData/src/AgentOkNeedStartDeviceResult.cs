/*
 * Extends the device result with a flag telling whether a start of that device was requested; the
 * full constructor passes every other value up the chain unchanged.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AgentOkNeedStartDeviceResult")]
    public class AgentOkNeedStartDeviceResult : AgentOkDeviceResult
    {
        /// <summary>
        /// False unless the full constructor or the property sets it.
        /// </summary>
        private bool startRequested;

        protected AgentOkNeedStartDeviceResult()
        {
        }

        public AgentOkNeedStartDeviceResult(Guid? agentId, long localTime, string name, Guid? taskId,
            bool success, string message, bool warnings, Guid? deviceId, bool startRequested)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.startRequested = startRequested;
        }

        public bool StartRequested
        {
            get { return startRequested; }
            set { startRequested = value; }
        }
    }
}
