using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Control message that resumes an agent device (front copy of Brarovo.Data.AgentMsgResume).
    /// </summary>
    public class AgentMsgResume : AgentMessage
    {
        protected AgentMsgResume()
        {
        }

        public AgentMsgResume(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
