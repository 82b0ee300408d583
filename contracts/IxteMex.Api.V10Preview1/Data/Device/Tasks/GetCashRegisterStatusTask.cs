using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class GetCashRegisterStatusTask
    {
        public GetCashRegisterStatusTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public IReadOnlyCollection<CashRegisterStatusField> StatusFields { get; set; }
        public Guid? Id { get; set; }
        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
    }
}
