using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Task that has a cash register check the marking codes of a sale before it is fiscalized
    /// (answered by <see cref="CheckFfd12MarkingResult"/>).
    /// </summary>
    public sealed class CheckFfd12MarkingTask : CashRegisterTask
    {
        private CheckFfd12MarkingTask()
        {
        }

        public CheckFfd12MarkingTask(Guid deviceId, IUser cashier, ChequeSale chequeSale)
            : base(isSuccess: true, id: Guid.NewGuid(), deviceId: deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            ChequeSale = chequeSale;
        }

        public ChequeSale ChequeSale { get; set; }
    }
}
