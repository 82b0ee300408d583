using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class PayOutTask
    {
        public PayOutTask(decimal sum, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            Sum = sum;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public decimal Sum { get; set; }
        public Guid? Id { get; set; }
        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
    }
}
