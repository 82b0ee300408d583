/*
 * Cash register task that opens a session on the device with the given id, which may be null, and
 * records the cashier. Each instance gets a fresh Guid id and a success flag of true.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    public sealed class OpenSessionTask : CashRegisterTask
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="deviceId">ID ККТ, в которой открывают смену</param>
        /// <param name="cashier">Кассир, производящий операцию</param>
        public OpenSessionTask(
            Guid? deviceId,
            IUser cashier)
            : base(
                true,
                Guid.NewGuid(),
                deviceId)
        {
            // A null cashier gives an empty name, Guid.Empty as the id and an empty taxpayer id.
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
        }

        private OpenSessionTask()
        {
        }
    }
}
