/*
 * X-report cash register task stamped with the cashier's name, id and taxpayer id, and always
 * created as successful.
 */
using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    public class XReportTask : CashRegisterTask
    {
        private XReportTask() : base()
        {
        }

        public XReportTask(Guid? id, Guid? deviceId, IUser cashier)
            : base(true, id, deviceId)
        {
            // A null cashier, name or taxpayer id is set as an empty string, and a null cashier
            // gives Guid.Empty as the id.
            CashierName = (cashier != null ? cashier.Name : null) ?? string.Empty;
            CashierId = cashier != null ? cashier.Id : Guid.Empty;
            CashierTaxpayerId = (cashier != null ? cashier.TaxpayerIdNumber : null) ?? string.Empty;
        }

        /// <summary>
        /// This overload generates a new task id for the caller.
        /// </summary>
        public XReportTask(Guid? deviceId, IUser cashier)
            : this(Guid.NewGuid(), deviceId, cashier)
        {
        }
    }
}
