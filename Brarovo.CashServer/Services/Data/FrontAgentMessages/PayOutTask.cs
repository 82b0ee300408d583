using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages {
    /// <summary>
    /// Выплата
    /// </summary>
    public class PayOutTask : CashRegisterTask {
        public decimal Sum { get; set; }
        public string TypeName { get; set; }

        /// <summary>
        /// A null typeName becomes an empty string, so TypeName is never null after this
        /// constructor. The sum gets no sign or zero check.
        /// </summary>
        public PayOutTask(Guid deviceId, decimal sum, IUser cashier, string typeName = null)
            : base(true, Guid.NewGuid(), deviceId) {

            Sum = sum;
            CashierName = cashier?.Name ?? String.Empty;
            CashierId = cashier != null ? cashier.Id : Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? String.Empty;
            TypeName = typeName ?? String.Empty;
        }

        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        private PayOutTask() {}
    }
}
