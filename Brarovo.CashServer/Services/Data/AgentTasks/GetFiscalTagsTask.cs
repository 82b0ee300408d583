using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Задача на получение значений фискальных тегов по фискальному документу
    /// </summary>
    public sealed class GetFiscalTagsTask : CashRegisterTask
    {
        /// <summary>
        /// .ctor.
        /// </summary>
        /// <param name="deviceId">Идентификатор ККТ</param>
        /// <param name="cashier">Кассир</param>
        /// <param name="fdNumber">Номер фискального документа</param>
        public GetFiscalTagsTask(Guid deviceId, IUser cashier, int fdNumber)
            : base(true, Guid.NewGuid(), deviceId)
        {
            // A null cashier leaves empty values rather than nulls.
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;

            // The number is passed through without a range check.
            FdNumber = fdNumber;
        }

        private GetFiscalTagsTask()
        {
        }

        /// <summary>
        /// Номер фискального документа
        /// </summary>
        public int FdNumber { get; private set; }
    }
}
