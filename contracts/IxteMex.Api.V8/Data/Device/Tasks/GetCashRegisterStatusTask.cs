using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Ask the cash register for the listed status fields.
    /// </summary>
    [Serializable]
    public class GetCashRegisterStatusTask : CashRegisterTask
    {
        public GetCashRegisterStatusTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public List<CashRegisterStatusField> StatusFields { get; set; }
    }
}
