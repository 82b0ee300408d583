/*
 * Agent task type that adds no state of its own. It passes success, id and deviceId unchanged to
 * AgentTask.
 */
namespace Brarovo.Data
{
    using System;

    using Framework.Data;

    
    [DataClass("PowerDeviceRegisterTask")]
    public class PowerDeviceRegisterTask : AgentTask
    {
        protected PowerDeviceRegisterTask() {}

        public PowerDeviceRegisterTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {}
    }
}
