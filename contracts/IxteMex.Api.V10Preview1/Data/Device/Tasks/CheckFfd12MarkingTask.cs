using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class CheckFfd12MarkingTask
    {
        public CheckFfd12MarkingTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
        public Guid? Id { get; set; }
        public ChequeSale ChequeSale { get; set; }
    }
}
