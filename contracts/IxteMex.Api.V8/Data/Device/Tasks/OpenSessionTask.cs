using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Open a session on the cash register.
    /// </summary>
    [Serializable]
    public class OpenSessionTask : CashRegisterTask
    {
        public OpenSessionTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }
    }
}
