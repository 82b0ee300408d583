using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Base of the cash drawer tasks; adds no fields (front copy of Brarovo.Data.CashDrawerRegisterTask).
    /// </summary>
    public class CashDrawerRegisterTask : AgentTask
    {
        protected CashDrawerRegisterTask()
        {
        }

        public CashDrawerRegisterTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
