using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class CheckFfd12MarkingTask
    {
        public string CashierName { get; set; }
        public Guid CashierId { get; set; }
        public Guid CashierTaxpayerId { get; set; }
    }
}
