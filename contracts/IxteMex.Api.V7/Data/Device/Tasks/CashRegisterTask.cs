using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// What every task sent to a plug-in cash register carries: the task id and the cashier who runs it.
    /// </summary>
    [Serializable]
    public class CashRegisterTask
    {
        public CashRegisterTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public Guid? Id { get; set; }

        public string CashierName { get; set; }

        public Guid CashierId { get; set; }

        public string CashierTaxpayerId { get; set; }
    }
}
