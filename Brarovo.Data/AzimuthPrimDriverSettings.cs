using Brarovo.Common;
#if OLDER_SETTINGS_API
using Brarovo.Configuration;
#endif
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Driver settings made of a port number and baud rate only.
    /// </summary>
    [DataClass("AzimuthPrimDriverSettings")]
    public class AzimuthPrimDriverSettings : DeviceSettings
    {
        private int portNumber;
        private int baudRate;

        protected AzimuthPrimDriverSettings()
        {
        }

        /// <summary>
        /// Neither value is range-checked; 0 or a negative number is stored as given.
        /// </summary>
        public AzimuthPrimDriverSettings(string javaDevice, int portNumber, int baudRate) : base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
        }

        public int PortNumber
        {
            get { return portNumber; }
            set { portNumber = value; }
        }

        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

#if OLDER_SETTINGS_API
        // The older settings API of 008's DeviceSettings (another version of 011's, which nothing calls).
        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        /// <summary>
        /// Both values overwrite what previousDeviceSettings held, even when they are 0.
        /// </summary>
        public override void FillPreviousSettings(PreviousDeviceSettings previousDeviceSettings)
        {
            previousDeviceSettings.PortNumber = PortNumber;
            previousDeviceSettings.BaudRate = BaudRate;
        }

        public override IValidator CreateConfigPage(IConfigPageCreator configPageCreator,
            PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }
#endif
    }
}
