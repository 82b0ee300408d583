using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages {
    /// <summary>
    /// Задача запроса фискальных тегов в ККМ.
    /// </summary>
    public class GetFiscalTagsTask : CashRegisterTask {
        public int FdNumber { get; private set; }

        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        private GetFiscalTagsTask() { }

        /// <summary>
        /// The task always gets a fresh id and a success flag of true. A null cashier gives an
        /// empty name, an empty tax id and Guid.Empty, so the message never carries null cashier
        /// fields.
        /// </summary>
        public GetFiscalTagsTask(Guid deviceId, IUser cashier, int fdNumber)
                : base(true, Guid.NewGuid(), deviceId) {
            CashierName = cashier?.Name ?? String.Empty;
            CashierId = cashier != null ? cashier.Id : Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? String.Empty;
            // The number is stored as given, with no range check; zero or a negative value goes to
            // the agent unchanged.
            FdNumber = fdNumber;
        }
    }
}
