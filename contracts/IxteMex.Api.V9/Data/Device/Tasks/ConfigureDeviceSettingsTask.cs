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

        public ConfigureDeviceSettingsTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public object Settings { get; set; }

        public IUser User { get; set; }

        public object ExternalDeviceSettings { get; set; }
    }
}
