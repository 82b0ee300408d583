using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public abstract class CashRegisterTask
    {
        protected CashRegisterTask()
        {
        }

        protected CashRegisterTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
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
