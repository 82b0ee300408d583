using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Put cash into the drawer.
    /// </summary>
    [Serializable]
    public class PayInTask : CashRegisterTask
    {
        public PayInTask(decimal? sum, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            Sum = sum;
        }

        public decimal? Sum { get; set; }
    }
}
