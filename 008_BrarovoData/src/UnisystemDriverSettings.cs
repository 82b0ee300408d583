/*
 * Holds the port number and access key for one more driver kind, derived from DeviceSettings.
 * Store and Load pass this instance to the matching DeviceSettingsVisitor overload.
 * FillPreviousSettings copies only the port number into the shared PreviousDeviceSettings object.
 * CreateConfigPage hands that object and this instance to the page creator.
 */
using Brarovo.Common;
using Brarovo.Configuration;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("UnisystemDriverSettings")]
    public class UnisystemDriverSettings : DeviceSettings
    {
        private int portNumber;
        private string accessKey;

        protected UnisystemDriverSettings()
        {
        }

        /// <summary>
        /// javaDevice goes to the base constructor; port and access key are stored as given.
        /// </summary>
        public UnisystemDriverSettings(
            string javaDevice,
            int portNumber,
            string accessKey)
            : base(javaDevice)
        {
            this.portNumber = portNumber;
            this.accessKey = accessKey;
        }

        public int PortNumber
        {
            get => portNumber;
            set => portNumber = value;
        }

        public string AccessKey
        {
            get => accessKey;
            set => accessKey = value;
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
        /// Writes PortNumber only, so any BaudRate already on the previous-settings object stays as
        /// it was.
        /// </summary>
        public override void FillPreviousSettings(PreviousDeviceSettings previousDeviceSettings)
        {
            previousDeviceSettings.PortNumber = PortNumber;
        }

        public override IValidator CreateConfigPage(IConfigPageCreator configPageCreator, PreviousDeviceSettings previousDeviceSettings)
        {
            return  configPageCreator.Create(this, previousDeviceSettings);
        }
    }
}
