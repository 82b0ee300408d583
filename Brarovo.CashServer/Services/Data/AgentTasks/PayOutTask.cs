using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Изъятие денег
    /// </summary>
    public sealed class PayOutTask : CashRegisterTask
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="deviceId">ID ККТ</param>
        /// <param name="cashier">Кассир</param>
        /// <param name="sum">Сумма изъятия наличных</param>
        /// <param name="typeName">Тип банковской карты для безналичного возвращения</param>
        public PayOutTask(Guid deviceId, decimal sum, IUser cashier, string typeName = null)
            : base(
                isSuccess: true,
                id: Guid.NewGuid(),
                deviceId: deviceId)
        {
            // The sum is not validated here.
            Sum = sum;
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            // A null card type is stored as an empty string.
            TypeName = typeName ?? string.Empty;
        }

        private PayOutTask()
        {
        }

        /// <summary>
        /// Сумма изъятия наличных
        /// </summary>
        public decimal Sum { get { return sum; } set { sum = value; } }

        // Named as the shared data library's task of the same exchange name names it, so that one
        // reads into this one.
        private decimal sum;

        /// <summary>
        /// Тип банковской карты для безналичного возвращения.
        /// </summary>
        public string TypeName { get; set; }
    }
}
