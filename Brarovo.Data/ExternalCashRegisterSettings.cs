/*
 * External-device settings for a cash register, adding a font width and an OFD protocol version as
 * typed setting objects, plus tax and payment item lists. None of these four fields has an
 * initialiser, so each stays null until assigned.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( RpcId = "ExternalCashRegisterSettings" )]
    public class ExternalCashRegisterSettings : ExternalDeviceSettings
    {
        protected ExternalCashRegisterSettings()
        {
        }

        public ExternalCashRegisterSettings(string javaDevice) : base(javaDevice)
        {
        }

        /// <summary>
        /// MergeWithDefaultSettings, inherited from ExternalDeviceSettings, replaces only Settings,
        /// so this field and the three below keep whatever they held.
        /// </summary>
        private ExternalDeviceNumberSetting font0Width;
        public ExternalDeviceNumberSetting Font0Width
        {
            get { return font0Width; }
            set { font0Width = value; }
        }

        private ExternalDeviceCustomEnumSetting ofdProtocolVersion;
        public ExternalDeviceCustomEnumSetting OfdProtocolVersion
        {
            get { return ofdProtocolVersion; }
            set { ofdProtocolVersion = value; }
        }

        private List<FiscalRegisterTaxItem> fiscalRegisterTaxItems;
		public List<FiscalRegisterTaxItem> FiscalRegisterTaxItems
		{
            get { return fiscalRegisterTaxItems; }
            set { fiscalRegisterTaxItems = value; }
        }

        private List<FiscalRegisterPaymentItem> fiscalRegisterPaymentItems;
		public List<FiscalRegisterPaymentItem> FiscalRegisterPaymentItems
		{ 
            get { return fiscalRegisterPaymentItems; }
            set { fiscalRegisterPaymentItems = value; }
        }
    }
}
