using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Close the cash register's session with a Z report.
    /// </summary>
    [Serializable]
    public class ZReportTask : CashRegisterTask
    {
        public ZReportTask(bool printCashRegisterTape, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            PrintCashRegisterTape = printCashRegisterTape;
        }

        public bool PrintCashRegisterTape { get; set; }
    }
}
