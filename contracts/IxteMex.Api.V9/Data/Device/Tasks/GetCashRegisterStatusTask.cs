using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class GetCashRegisterStatusTask : CashRegisterTask
    {
        public GetCashRegisterStatusTask()
        {
        }

        public GetCashRegisterStatusTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public IReadOnlyCollection<CashRegisterStatusField> StatusFields { get; set; }
    }
}
