using System;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class ConfigureDeviceSettingsTask : CashRegisterTask
    {
        public ConfigureDeviceSettingsTask()
        {
        }

        public ConfigureDeviceSettingsTask(Guid id, IUser user, object externalDeviceSettings)
        {
            Id = id;
            User = user;
            ExternalDeviceSettings = externalDeviceSettings;
        }

        public ConfigureDeviceSettingsTask(Guid id, string cashierName, Guid cashierId, Guid cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public object Settings { get; set; }

        public Guid Id { get; set; }

        public IUser User { get; set; }

        public object ExternalDeviceSettings { get; set; }

        public string CashierName { get; set; }

        public Guid CashierId { get; set; }

        public Guid CashierTaxpayerId { get; set; }
    }
}
