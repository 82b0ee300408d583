using System;
namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Asks a cash register to search its device settings (front copy of AgentTasks.AutosearchDeviceSettingsTask).
    /// </summary>
    public class AutosearchDeviceSettingsTask : CashRegisterTask
    {
        /// <summary>
        /// Always successful with a fresh id; a null cashier gives empty strings and Guid.Empty.
        /// </summary>
        public AutosearchDeviceSettingsTask(Guid deviceId, IUser cashier)
            : base(true, Guid.NewGuid(), deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
        }

        // used for serialization
        private AutosearchDeviceSettingsTask()
        {
        }
    }
}
