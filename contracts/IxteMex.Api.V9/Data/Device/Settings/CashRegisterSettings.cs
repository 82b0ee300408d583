using System.Collections.Generic;
using IxteMex.Api.Data.Device.Results;

namespace IxteMex.Api.Data.Device.Settings
{
    public class CashRegisterSettings : DeviceSettings
    {
        public DeviceNumberSetting Font0Width { get; set; }

        public DeviceCustomEnumSetting OfdProtocolVersion { get; set; }

        public IEnumerable<FiscalRegisterPaymentType>? FiscalRegisterPaymentTypes { get; set; }

        public IEnumerable<FiscalRegisterTaxItem>? FiscalRegisterTaxItems { get; set; }

        public bool Autorun { get; set; }

        public string FriendlyName { get; set; }

        public string FactoryCode { get; set; }

        public string Description { get; set; }
    }
}
