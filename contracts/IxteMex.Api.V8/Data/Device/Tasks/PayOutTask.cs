using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Take cash out of the drawer.
    /// </summary>
    [Serializable]
    public class PayOutTask : CashRegisterTask
    {
        public PayOutTask(decimal? sum, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            Sum = sum;
        }

        public decimal? Sum { get; set; }
    }
}
