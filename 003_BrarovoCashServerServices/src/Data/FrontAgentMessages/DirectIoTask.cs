using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Sends a direct command with parameters to a cash register (front copy of AgentTasks.DirectIoTask).
    /// </summary>
    public class DirectIoTask : CashRegisterTask
    {
        // used for serialization
        private DirectIoTask()
        {
        }

        public CommandExecute Command { get; set; }

        public string CommandCode { get; set; }

        public List<ParameterExecute> Parameters { get; set; }
    }
}
