using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class ConfigureDeviceSettingsTask : CashRegisterTask
    {
        public ConfigureDeviceSettingsTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public List<DeviceSetting> Settings { get; set; }
    }
}
