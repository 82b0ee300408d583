using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Control message that starts an agent device (front copy of Brarovo.Data.AgentMsgStart).
    /// </summary>
    public class AgentMsgStart : AgentMessage
    {
        protected AgentMsgStart()
        {
        }

        public AgentMsgStart(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
