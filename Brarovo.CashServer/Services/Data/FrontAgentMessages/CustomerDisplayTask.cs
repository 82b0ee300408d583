using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Base of the customer display tasks (front copy of Brarovo.Data.CustomerDisplayTask).
    /// </summary>
    public class CustomerDisplayTask : AgentTask
    {
        protected CustomerDisplayTask()
        {
        }

        public CustomerDisplayTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
