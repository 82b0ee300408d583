/*
 * Abstract base of the driver settings classes, holding the Java driver and device names, a
 * friendly name and an autorun flag.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( RpcId = "DeviceSettings" )]
    public abstract class DeviceSettings
    {
        /// <summary>
        /// Starts true, and no constructor takes it.
        /// </summary>
        [HasDefaultValue]
        private bool autorun = true;

        protected DeviceSettings()
        {
        }

        /// <summary>
        /// Sets only JavaDevice, so JavaDriver and FriendlyName stay null until their setters run.
        /// </summary>
        protected DeviceSettings( string javaDevice )
        {
            this.javaDevice = javaDevice;
        }

        private string javaDriver;
        public string JavaDriver
        {
            get { return javaDriver; }
            set { javaDriver = value; }
        }

        private string javaDevice;
        public string JavaDevice
        {
            get { return javaDevice; }
            set { javaDevice = value; }
        }

        private string friendlyName;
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
    }
}
