/*
 * Adds no members to AgentTask; its constructors pass success, id and device id straight to the
 * base.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    public class AgentConfigTask : AgentTask
    {
        protected AgentConfigTask()
        {

        }
        public AgentConfigTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {

        }
    }
}
