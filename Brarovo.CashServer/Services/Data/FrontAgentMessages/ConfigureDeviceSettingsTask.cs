using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Hands a cash register its device settings (front copy of AgentTasks.ConfigureDeviceSettingsTask).
    /// </summary>
    public class ConfigureDeviceSettingsTask : CashRegisterTask
    {
        /// <summary>
        /// Always successful with a fresh id; a null cashier gives empty strings and Guid.Empty.
        /// </summary>
        public ConfigureDeviceSettingsTask(Guid deviceId, IUser cashier, List<ExternalDeviceSetting> settings)
            : base(true, Guid.NewGuid(), deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            Settings = settings;
        }

        // used for serialization
        private ConfigureDeviceSettingsTask()
        {
        }

        public List<ExternalDeviceSetting> Settings { get; set; }
    }
}
