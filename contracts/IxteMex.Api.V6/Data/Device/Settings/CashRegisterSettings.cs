using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Results;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// The settings of a plug-in cash register: the device settings plus fonts, the fiscal data protocol and the register's payment types and VAT rates.
    /// </summary>
    [Serializable]
    public class CashRegisterSettings : DeviceSettings
    {
        public DeviceNumberSetting Font0Width { get; set; }

        public DeviceCustomEnumSetting OfdProtocolVersion { get; set; }

        public List<FiscalRegisterPaymentType> FiscalRegisterPaymentTypes { get; set; }

        public List<FiscalRegisterTaxItem> FiscalRegisterTaxItems { get; set; }
    }
}
