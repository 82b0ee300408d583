using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class DirectIoTask
    {
        public string CommandCode { get; set; }
        public string CashierName { get; set; }
        public Guid CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
    }
}
