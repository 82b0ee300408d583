/*
 * Abstract base for each device's settings. It holds the driver and device identifiers, a display
 * name and an autorun flag, and leaves storing, loading, filling previous settings and building a
 * config page to each subclass. The validation hooks accept everything and copying from a driver
 * does nothing until a subclass overrides them.
 */
using Brarovo.Configuration;
using Brarovo.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("DeviceSettings")]
    public abstract class DeviceSettings
    {
        /// <summary>
        /// Starts as true, so a device autoruns unless the flag is cleared.
        /// </summary>
        [HasDefaultValue]
        private bool autorun = true;
        private string javaDriver;
        private string javaDevice;
        private string friendlyName;

        protected DeviceSettings()
        {
        }

        protected DeviceSettings(string javaDevice)
        {
            this.javaDevice = javaDevice;
        }

        public string JavaDriver
        {
            get { return javaDriver; }
            set { javaDriver = value; }
        }

        public string JavaDevice
        {
            get { return javaDevice; }
            set { javaDevice = value; }
        }

        public string FriendlyName
        {
            get { return friendlyName; }
            set { friendlyName = value; }
        }

        public bool Autorun
        {
            get { return autorun; }
            set { autorun = value; }
        }

        /// <summary>
        /// By default any settings pass and the message is empty; a subclass overrides this to
        /// report a problem.
        /// </summary>
        public virtual bool ValidateOfd(DeviceSettingsVisitor visitor, out string errMessage)
        {
            errMessage = string.Empty;
            return true;
        }

        public virtual bool ValidatePassword(string pass)
        {
            return true;
        }

        /// <summary>
        /// In the subclasses here, Store and Load pass the object itself to the visitor, which
        /// picks the overload for its concrete type.
        /// </summary>
        public abstract void Store(DeviceSettingsVisitor visitor);

        public abstract void Load(DeviceSettingsVisitor visitor);

        public abstract void FillPreviousSettings(PreviousDeviceSettings previousDeviceSettings);

        public abstract IValidator CreateConfigPage(IConfigPageCreator configPageCreator,
            PreviousDeviceSettings previousDeviceSettings);

        public virtual void CopySettingFromDriver(AgentDriver driver)
        {
            //do nothing
        }
    }
}
