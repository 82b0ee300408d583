using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class ConfigureDeviceSettingsTask
    {
        public ConfigureDeviceSettingsTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public List<DeviceSetting> Settings { get; set; }
        public Guid? Id { get; set; }
        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
    }
}
