using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class CheckFfd12MarkingTask : CashRegisterTask
    {
        public CheckFfd12MarkingTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public ChequeSale ChequeSale { get; set; }
    }
}
