/*
 * Agent task with no fields of its own; it serves as the base of SetChannelStateTask.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("PowerDeviceRegisterTask")]
    public class PowerDeviceRegisterTask : Brarovo.Data.AgentTask
    {
        protected PowerDeviceRegisterTask()
            :
                base()
        {
        }
        
        /// <summary>
        /// Forwards all three arguments to AgentTask unchanged.
        /// </summary>
        public PowerDeviceRegisterTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId)
            :
                base(success, id, deviceId)
        {
        }
    }
}
