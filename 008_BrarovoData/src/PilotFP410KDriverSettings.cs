/*
 * Holds a single port number for one device driver, tagged with DataClass and Field names from the
 * nested Constants class. Store and Load dispatch to the visitor overload for this class, and
 * FillPreviousSettings copies just the port number. CreateConfigPage passes this object and the
 * previous settings to an IConfigPageCreator.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.PilotFP410KDriverSettingsClassName)]
    public class PilotFP410KDriverSettings : DeviceSettings
    {
        #region Constructors

        //This constructor should not be used in C#, it is meant only for rpc!
        protected PilotFP410KDriverSettings()
            : base()
        {
        }

        /// <summary>
        /// The port is the only driver-specific value; javaDevice is forwarded to DeviceSettings.
        /// </summary>
        public PilotFP410KDriverSettings(string javaDevice, int portNumber)
            : base(javaDevice) 
        {
            this.portNumber = portNumber;
        }

        #endregion

        #region Properties

        [Field(Constants.PortNumberFieldName)]
        public int PortNumber
        {
            get { return portNumber;}
            set { portNumber = value;}
        }

        #endregion

        #region abstract visitor methods

        /// <summary>
        /// Because this is typed PilotFP410KDriverSettings, the visitor's matching overload runs;
        /// Load works the same way.
        /// </summary>
        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        #endregion

        #region prev settings methods

        /// <summary>
        /// BaudRate, HostAddress and HostPort on previousDeviceSettings are not touched, because
        /// this class has no such values.
        /// </summary>
        public override void FillPreviousSettings(Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            previousDeviceSettings.PortNumber = PortNumber;
        }

        #endregion

        #region config page methods

        public override Framework.Common.IValidator CreateConfigPage(Configuration.IConfigPageCreator configPageCreator, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }

        #endregion

        #region Constants

        

        private static class Constants
        {
            public const string PilotFP410KDriverSettingsClassName = "PilotFP410KDriverSettings";

            public const string PortNumberFieldName = "PortNumber";
        }

        #endregion

        #region fields

        private int portNumber;
                
        #endregion
    }
}
