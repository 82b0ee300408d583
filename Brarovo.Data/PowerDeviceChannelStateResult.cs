/*
 * Agent device result that adds an optional boolean Result for a power device channel; every other
 * value goes to the AgentOkDeviceResult base.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("PowerDeviceChannelStateResult")]
    public class PowerDeviceChannelStateResult : Brarovo.Data.AgentOkDeviceResult
    {
        protected PowerDeviceChannelStateResult()
            :
                base()
        {
        }
        
        /// <summary>
        /// Passes the first eight arguments to the base in order and keeps only result here.
        /// </summary>
        public PowerDeviceChannelStateResult(System.Nullable<System.Guid> agentId, long localTime, string name, System.Nullable<System.Guid> taskId, bool success, string message, bool warnings, System.Nullable<System.Guid> deviceId, System.Nullable<bool> result)
            :
                base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.result = result;
            return;
        }
        
        public System.Nullable<bool> Result
        {
            get
            {
                return this.result;
            }
            set
            {
                this.result = value;
            }
        }
        
        /// <summary>
        /// Nullable, so a result can report no value as well as true or false.
        /// </summary>
        private System.Nullable<bool> result;
    }
}
