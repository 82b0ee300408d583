/*
 * Z-report task for one device that records the cashier and whether the register tape is printed
 * too; each instance gets a new task id and is marked successful.
 */
using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    public class ZReportTask : CashRegisterTask
    {
        public bool PrintCashRegisterTape { get; private set; }

        /// <summary>
        /// Unlike the X-report task, this one takes the device id as a non-nullable Guid.
        /// </summary>
        public ZReportTask(Guid deviceId, bool printCashRegisterTape, IUser cashier)
            : base(true, Guid.NewGuid(), deviceId)
        {
            // Missing cashier data becomes empty strings and Guid.Empty, in the same way as for
            // the X-report task.
            CashierName = (cashier != null ? cashier.Name : null) ?? string.Empty;
            CashierId = cashier != null ? cashier.Id : Guid.Empty;
            CashierTaxpayerId = (cashier != null ? cashier.TaxpayerIdNumber : null) ?? string.Empty;
            PrintCashRegisterTape = printCashRegisterTape;
        }

        private ZReportTask()
        {
        }
    }
}
