using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Control message that stops an agent device (front copy of Brarovo.Data.AgentMsgStop).
    /// </summary>
    public class AgentMsgStop : AgentMessage
    {
        protected AgentMsgStop()
        {
        }

        public AgentMsgStop(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
