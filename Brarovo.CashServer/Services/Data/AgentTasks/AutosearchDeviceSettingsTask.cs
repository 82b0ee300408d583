using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Task that asks a cash register to search for its own settings (answered by <see cref="AutosearchDeviceSettingsResult"/>).
    /// </summary>
    public sealed class AutosearchDeviceSettingsTask : CashRegisterTask
    {
        private AutosearchDeviceSettingsTask()
        {
        }

        public AutosearchDeviceSettingsTask(Guid deviceId, IUser cashier)
            : base(isSuccess: true, id: Guid.NewGuid(), deviceId: deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
        }
    }
}
