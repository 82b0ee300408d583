using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages {
    /// <summary>
    /// Открытие ящика
    /// </summary>
    public class OpenDrawerTask : CashRegisterTask {
        /// <summary>
        /// This always gets a fresh id and success set to true. A null cashier is turned into empty
        /// strings and Guid.Empty.
        /// </summary>
        public OpenDrawerTask(Guid deviceId, IUser cashier)
            : base(true, Guid.NewGuid(), deviceId) {

            CashierName = cashier?.Name ?? String.Empty;
            CashierId = cashier != null ? cashier.Id : Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? String.Empty;
        }

        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        private OpenDrawerTask() {}
    }
}
