using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class GetFiscalTagsTask : CashRegisterTask
    {
        public GetFiscalTagsTask(int fdNumber, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            FdNumber = fdNumber;
        }

        public int FdNumber { get; set; }
    }
}
