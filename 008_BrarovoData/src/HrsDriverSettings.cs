/*
 * Settings for a network-connected cash register driver: a font width, a code page, a host address
 * and port, and customer display settings. Storing, loading and config page creation are each
 * passed to a visitor or creator overload for this type. Only the host address and port are
 * carried into the previous settings.
 */
using System;
using Brarovo.Configuration;
using Brarovo.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Is deprecated by the external cash register plugin now.
    /// </summary>
    [System.Obsolete]
    [DataClass("HrsDriverSettings")]
    public class HrsDriverSettings : DeviceSettings
    {
        private int font0Width;
        /// <summary>
        /// Starts as an empty string rather than null, and no constructor sets it, so it stays
        /// empty until assigned.
        /// </summary>
        [HasDefaultValue]
        private string codePage = "";
        private string hostAddress;
        private int hostPort;
        private InternalCustomerDisplaySettings customerDisplaySettings;

        protected HrsDriverSettings()
        {
        }

        /// <summary>
        /// Takes every value except the code page; the display settings object is kept as the
        /// passed reference.
        /// </summary>
        public HrsDriverSettings(string javaDevice, int font0Width, string hostAddress, int hostPort, InternalCustomerDisplaySettings customerDisplaySettings)
            : base(javaDevice)
        {
            this.font0Width = font0Width;
            this.hostAddress = hostAddress;
            this.hostPort = hostPort;
            this.customerDisplaySettings = customerDisplaySettings;
        }

        public int Font0Width
        {
            get { return font0Width; }
            set { font0Width = value; }
        }

        public string HostAddress
        {
            get { return hostAddress; }
            set { hostAddress = value; }
        }

        public int HostPort
        {
            get { return hostPort; }
            set { hostPort = value; }
        }

        public string CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }

        /// <summary>
        /// Hands this object to the visitor's overload for this type, which does the actual
        /// storing; Load works the same way.
        /// </summary>
        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        /// <summary>
        /// Copies the host address and port into the previous settings, which the config page
        /// creation below also receives; the font width, code page and display settings are not
        /// copied.
        /// </summary>
        public override void FillPreviousSettings(PreviousDeviceSettings previousDeviceSettings)
        {
            previousDeviceSettings.HostAddress = HostAddress;
            previousDeviceSettings.HostPort = HostPort;
        }

        public override IValidator CreateConfigPage(IConfigPageCreator configPageCreator,
            PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }
    }
}
