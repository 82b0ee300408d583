/*
 * Subtype of AgentTask that adds no fields and passes its success flag and both nullable ids
 * straight to the base constructor.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AgentConfigTask")]
    public class AgentConfigTask : AgentTask
    {
        protected AgentConfigTask()
        {
        }

        public AgentConfigTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }
}
