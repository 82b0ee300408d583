using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Задача, создаваемая при открытии денежного ящика в ККТ.
    /// </summary>
    public sealed class OpenDrawerTask : CashRegisterTask
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="deviceId">ID ККТ, в которой открывают денежный ящик</param>
        /// <param name="cashier">Кассир, производящий операцию</param>
        public OpenDrawerTask(Guid deviceId, IUser cashier)
            : base(
                isSuccess: true,
                id: Guid.NewGuid(),
                deviceId: deviceId)
        {
            // A null cashier gives empty name and id values, so the agent always receives defined
            // fields.
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
        }

        private OpenDrawerTask()
        {
        }
    }
}
