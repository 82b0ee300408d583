using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class OpenSessionTask : CashRegisterTask
    {
        public OpenSessionTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }
    }
}
