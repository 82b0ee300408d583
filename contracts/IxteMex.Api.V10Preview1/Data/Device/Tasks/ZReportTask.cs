using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class ZReportTask
    {
        public ZReportTask(bool printCashRegisterTape, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            PrintCashRegisterTape = printCashRegisterTape;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public bool PrintCashRegisterTape { get; set; }
        public Guid? Id { get; set; }
        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
    }
}
