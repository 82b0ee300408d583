using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// X-Отчет
    /// </summary>
    public sealed class XReportTask : CashRegisterTask
    {
        private XReportTask()
        {
        }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="id">ID задачи</param>
        /// <param name="deviceId">ID ККТ</param>
        /// <param name="cashier">Кассир</param>
        public XReportTask(Guid? id, Guid? deviceId, IUser cashier) : base(true, id, deviceId)
        {
            // A null cashier becomes empty name and id values.
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
        }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="deviceId">ID ККТ</param>
        /// <param name="cashier">Кассир</param>
        public XReportTask(Guid? deviceId, IUser cashier) : this(Guid.NewGuid(), deviceId, cashier)
        {
        }
    }
}
