using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Внесение денег
    /// </summary>
    public sealed class PayInTask : CashRegisterTask
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="deviceId">ID ККТ</param>
        /// <param name="sum">Сумма внесения наличных</param>
        /// <param name="cashier">Кассир</param>
        public PayInTask(Guid deviceId, decimal sum, IUser cashier)
            : base(
                isSuccess: true,
                id: Guid.NewGuid(),
                deviceId: deviceId)
        {
            // The sum is not checked, so zero or negative values pass through to the agent.
            Sum = sum;
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
        }

        private PayInTask()
        {
        }

        /// <summary>
        /// Сумма внесения наличных
        /// </summary>
        public decimal Sum { get { return sum; } set { sum = value; } }

        // Named as the shared data library's task of the same exchange name names it, so that one
        // reads into this one.
        private decimal sum;
    }
}
