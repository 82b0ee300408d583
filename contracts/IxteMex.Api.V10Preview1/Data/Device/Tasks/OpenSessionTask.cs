using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class OpenSessionTask
    {
        public OpenSessionTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public Guid? Id { get; set; }
        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
    }
}
