using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Task that writes the given settings into a cash register (answered by <see cref="ConfigureDeviceSettingsResult"/>).
    /// </summary>
    public sealed class ConfigureDeviceSettingsTask : CashRegisterTask
    {
        private ConfigureDeviceSettingsTask()
        {
        }

        public ConfigureDeviceSettingsTask(Guid deviceId, IUser cashier, List<ExternalDeviceSetting> settings)
            : base(isSuccess: true, id: Guid.NewGuid(), deviceId: deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            Settings = settings;
        }

        public List<ExternalDeviceSetting> Settings { get; set; }
    }
}
