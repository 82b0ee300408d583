using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Print an X report.
    /// </summary>
    [Serializable]
    public class XReportTask : CashRegisterTask
    {
        public XReportTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }
    }
}
