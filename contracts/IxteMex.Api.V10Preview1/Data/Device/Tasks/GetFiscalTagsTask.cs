using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class GetFiscalTagsTask
    {
        public GetFiscalTagsTask(int fdNumber, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            FdNumber = fdNumber;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public int FdNumber { get; set; }
        public Guid? Id { get; set; }
        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
    }
}
