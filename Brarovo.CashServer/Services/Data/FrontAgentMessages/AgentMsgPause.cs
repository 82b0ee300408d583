using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Control message that pauses an agent device (front copy of Brarovo.Data.AgentMsgPause).
    /// </summary>
    public class AgentMsgPause : AgentMessage
    {
        protected AgentMsgPause()
        {
        }

        public AgentMsgPause(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
