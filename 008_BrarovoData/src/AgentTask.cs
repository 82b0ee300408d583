/*
 * An agent message with no data of its own; both constructors only pass their values on to
 * AgentMessage.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AgentTask")]
    public class AgentTask : AgentMessage
    {
        protected AgentTask()
        {
        }

        public AgentTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }
}
