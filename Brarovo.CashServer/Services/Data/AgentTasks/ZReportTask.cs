using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Z-Отчет
    /// </summary>
    public sealed class ZReportTask : CashRegisterTask
    {
        /// <summary>
        /// The print flag is fixed at construction and can't change after it.
        /// </summary>
        public ZReportTask(Guid deviceId, bool printCashRegisterTape, IUser cashier)
            : base(
                isSuccess: true,
                id: Guid.NewGuid(),
                deviceId: deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            PrintCashRegisterTape = printCashRegisterTape;
        }

        private ZReportTask()
        {
        }

        public bool PrintCashRegisterTape { get { return printEklzReport; } private set { printEklzReport = value; } }

        // Named as the shared data library's ZReportTask names its flag, so that one reads into this one.
        private bool printEklzReport;
    }
}
