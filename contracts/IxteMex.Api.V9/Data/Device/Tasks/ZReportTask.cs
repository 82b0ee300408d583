using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class ZReportTask : CashRegisterTask
    {
        public ZReportTask(bool printCashRegisterTape, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            PrintCashRegisterTape = printCashRegisterTape;
        }

        public bool PrintCashRegisterTape { get; set; }
    }
}
