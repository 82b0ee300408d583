/*
 * Settings for an external cash register: a font width setting, an OFD protocol version setting,
 * and lists of tax and payment items on top of the base external device settings. Merging with
 * defaults runs the base merge, lets each default setting absorb this object's current value, then
 * takes the item lists from the current settings or, when none are given, from the defaults.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ExternalCashRegisterSettings")]
    public class ExternalCashRegisterSettings : ExternalDeviceSettings
    {
        private ExternalDeviceNumberSetting font0Width;
        private ExternalDeviceCustomEnumSetting ofdProtocolVersion;

        private List<FiscalRegisterTaxItem> fiscalRegisterTaxItems;

        private List<FiscalRegisterPaymentItem> fiscalRegisterPaymentItems;

        protected ExternalCashRegisterSettings()
        { }

        public ExternalCashRegisterSettings(string javaDevice) : base(javaDevice)
        {
        }

        public ExternalDeviceNumberSetting Font0Width
        {
            get { return font0Width; }
            set { font0Width = value; }
        }

        public ExternalDeviceCustomEnumSetting OfdProtocolVersion
        {
            get { return ofdProtocolVersion; }
            set { ofdProtocolVersion = value; }
        }

        public List<FiscalRegisterTaxItem> FiscalRegisterTaxItems
        {
            get { return fiscalRegisterTaxItems; }
            set { fiscalRegisterTaxItems = value; }
        }

        public List<FiscalRegisterPaymentItem> FiscalRegisterPaymentItems
        {
            get { return fiscalRegisterPaymentItems; }
            set { fiscalRegisterPaymentItems = value; }
        }

        public override void MergeWithDefaultSettings(ExternalDeviceSettings defaultSettings,
            ExternalDeviceSettings currentSettings = null)
        {
            // The base merge runs first, so the fields below are handled after whatever the base
            // class changes.
            base.MergeWithDefaultSettings(defaultSettings, currentSettings);
            var externalCashRegisterSettingsFromDefaultSettings = defaultSettings as ExternalCashRegisterSettings;
            // If the defaults are not cash register settings, none of the four fields below
            // change.
            if (externalCashRegisterSettingsFromDefaultSettings != null)
            {
                // A null default leaves this field untouched; otherwise the default merges in the
                // present value, and the as cast yields null if the merge returns a different
                // setting type.
                if (externalCashRegisterSettingsFromDefaultSettings.OfdProtocolVersion != null)
                    ofdProtocolVersion = externalCashRegisterSettingsFromDefaultSettings.OfdProtocolVersion.TryMergeWith(ofdProtocolVersion) as ExternalDeviceCustomEnumSetting;
                if (externalCashRegisterSettingsFromDefaultSettings.Font0Width != null)
                    font0Width = externalCashRegisterSettingsFromDefaultSettings.Font0Width.TryMergeWith(font0Width) as ExternalDeviceNumberSetting;
                // The lists are not merged item by item. Both are taken whole from currentSettings
                // when it is cash register settings, otherwise from the defaults, and the same
                // list instances are assigned.
                var thisSettings = currentSettings as ExternalCashRegisterSettings ?? externalCashRegisterSettingsFromDefaultSettings;
                FiscalRegisterTaxItems = thisSettings.FiscalRegisterTaxItems;
                FiscalRegisterPaymentItems = thisSettings.FiscalRegisterPaymentItems;
            }
        }
    }
}
