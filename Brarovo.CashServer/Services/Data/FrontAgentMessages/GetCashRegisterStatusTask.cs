using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Asks a cash register for the listed status fields (front copy of AgentTasks.GetCashRegisterStatusTask).
    /// </summary>
    public class GetCashRegisterStatusTask : CashRegisterTask
    {
        // used for serialization
        private GetCashRegisterStatusTask()
        {
        }

        public IReadOnlyCollection<CashRegisterStatusField> StatusFields { get; set; }
    }
}
