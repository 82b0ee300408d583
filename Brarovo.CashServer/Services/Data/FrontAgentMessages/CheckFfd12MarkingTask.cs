using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Asks a cash register to check the marking of a sale (front copy of AgentTasks.CheckFfd12MarkingTask).
    /// </summary>
    public class CheckFfd12MarkingTask : CashRegisterTask
    {
        /// <summary>
        /// Always successful with a fresh id; a null cashier gives empty strings and Guid.Empty.
        /// </summary>
        public CheckFfd12MarkingTask(Guid deviceId, IUser cashier, ChequeSale chequeSale)
            : base(true, Guid.NewGuid(), deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            ChequeSale = chequeSale;
        }

        // used for serialization
        private CheckFfd12MarkingTask()
        {
        }

        public ChequeSale ChequeSale { get; set; }
    }
}
