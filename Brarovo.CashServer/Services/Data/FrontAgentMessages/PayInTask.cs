using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages {
    /// <summary>
    /// Внесение
    /// </summary>
    public class PayInTask : CashRegisterTask {
        public decimal Sum { get; set; }

        /// <summary>
        /// The sum is stored as given, with no sign or zero check. A null cashier gives empty
        /// strings and Guid.Empty.
        /// </summary>
        public PayInTask(Guid deviceId, decimal sum, IUser cashier)
            : base(true, Guid.NewGuid(), deviceId) {

            Sum = sum;
            CashierName = cashier?.Name ?? String.Empty;
            CashierId = cashier != null ? cashier.Id : Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? String.Empty;
        }

        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        private PayInTask() {}
    }
}
