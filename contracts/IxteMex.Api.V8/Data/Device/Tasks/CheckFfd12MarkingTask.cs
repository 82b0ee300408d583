using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Check the marking of a sale line under fiscal data format 1.2 before it is sold.
    /// </summary>
    [Serializable]
    public class CheckFfd12MarkingTask : CashRegisterTask
    {
        public CheckFfd12MarkingTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public ChequeSale ChequeSale { get; set; }
    }
}
