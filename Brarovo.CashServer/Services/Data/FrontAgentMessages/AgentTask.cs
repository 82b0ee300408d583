using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Front copy of Brarovo.Data.AgentTask: the base of every task sent to an agent; adds no members.
    /// </summary>
    public class AgentTask : AgentMessage
    {
        protected AgentTask()
        {
        }

        public AgentTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
