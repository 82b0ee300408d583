using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages {
    /// <summary>
    /// Открытие фискальной сессии
    /// </summary>
    public class OpenSessionTask : CashRegisterTask {
        /// <summary>
        /// The device id may be null here, unlike most other cash-register tasks. The cashier
        /// fields follow the same null fallback as the other cash-register tasks.
        /// </summary>
        public OpenSessionTask(Guid? deviceId, IUser cashier)
            : base(true, Guid.NewGuid(), deviceId) {

            CashierName = cashier?.Name ?? String.Empty;
            CashierId = cashier != null ? cashier.Id : Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? String.Empty;
        }

        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        private OpenSessionTask() {}
    }
}
