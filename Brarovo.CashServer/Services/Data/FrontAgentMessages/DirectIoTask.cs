using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Sends a direct command with parameters to a cash register (front copy of AgentTasks.DirectIoTask).
    /// </summary>
    public class DirectIoTask : CashRegisterTask
    {
        /// <summary>
        /// Always successful with a fresh id; a null cashier gives empty strings and Guid.Empty.
        /// </summary>
        public DirectIoTask(Guid deviceId, IUser cashier, CommandExecute command)
            : base(true, Guid.NewGuid(), deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            Command = command;
            CommandCode = command.Name;
            Parameters = command.Parameters;
        }

        // used for serialization
        private DirectIoTask()
        {
        }

        public CommandExecute Command { get; set; }

        public string CommandCode { get; set; }

        public List<ParameterExecute> Parameters { get; set; }
    }
}
