using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Base of the fiscal register tasks: the cashier and operation members every fiscal task
    /// carries (front copy of Brarovo.Data.CashRegisterTask).
    /// </summary>
    public class CashRegisterTask : AgentTask
    {
        protected CashRegisterTask()
        {
        }

        public CashRegisterTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }

        public string CashierName { get; set; }

        /// <summary>An unset cashier reads as Guid.Empty.</summary>
        public Guid CashierId { get; set; }

        public string CashierTaxpayerId { get; set; }

        public int OperationKind { get; set; }

        public Guid? OperationId { get; set; }
    }
}
