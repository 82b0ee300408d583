/*
 * Holds settings for another driver kind: cash number, access key, a font width that defaults to
 * 42, and an OFD protocol version string. It derives from DeviceSettings. Store and Load hand this
 * instance to the visitor overload for this type. FillPreviousSettings copies nothing, so the page
 * creator receives the PreviousDeviceSettings object unchanged by this class.
 */
#nullable disable

using Brarovo.Common;
using Brarovo.Configuration;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SparkFnDriverSettings")]
    public class SparkFnDriverSettings : DeviceSettings
    {
        private int cashNumber;
        private string accessKey;

        /// <summary>
        /// Set to 42 by the initializer and left there by both constructors; only the Font0Width
        /// setter changes it.
        /// </summary>
        [HasDefaultValue]
        private int font0Width = 42;

        private string ofdProtocolVersion;

        protected SparkFnDriverSettings()
        {
        }

        /// <summary>
        /// javaDevice is forwarded to the base; the other three values are stored without checks.
        /// </summary>
        public SparkFnDriverSettings(
            string javaDevice,
            int cashNumber,
            string accessKey,
            string ofdProtocolVersion)
            : base(javaDevice)
        {
            this.cashNumber = cashNumber;
            this.accessKey = accessKey;
            this.ofdProtocolVersion = ofdProtocolVersion;
        }

        public int CashNumber
        {
            get => cashNumber;
            set => cashNumber = value;
        }

        public string AccessKey
        {
            get => accessKey;
            set => accessKey = value;
        }

        public int Font0Width
        {
            get => font0Width;
            set => font0Width = value;
        }

        public string OfdProtocolVersion
        {
            get => ofdProtocolVersion;
            set => ofdProtocolVersion = value;
        }

        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        /// <summary>
        /// Has an empty body, so this type adds no values to the previous-settings object before
        /// CreateConfigPage uses it.
        /// </summary>
        public override void FillPreviousSettings(PreviousDeviceSettings previousDeviceSettings)
        {
        }

        public override IValidator CreateConfigPage(IConfigPageCreator configPageCreator, PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }
    }
}
