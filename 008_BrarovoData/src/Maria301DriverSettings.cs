/*
 * Carries a port number, a baud rate and an access key for one device driver as a data class whose
 * attribute names come from the nested Constants class. Store and Load pass the object to a
 * DeviceSettingsVisitor, and FillPreviousSettings exports the port and baud rate. CreateConfigPage
 * hands the object, with the previous settings, to an IConfigPageCreator.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.Maria301DriverSettingsClassName)]
    public class Maria301DriverSettings : DeviceSettings
    {
        #region Constructors

        protected Maria301DriverSettings()//This constructor should not be used in C#, it is meant only for rpc!
            : base()
        {
        }

        /// <summary>
        /// Passes javaDevice to the base class and keeps the other three arguments as given. The
        /// access key string is stored without any check, so null or empty values are accepted.
        /// </summary>
        public Maria301DriverSettings(string javaDevice, int portNumber, int baudRate, string accessKey)
            : base(javaDevice) 
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.accessKey = accessKey;
        }

        #endregion

        #region Properties

        [Field(Constants.PortNumberFieldName)]
        public int PortNumber
        {
            get { return portNumber;}
            set { portNumber = value;}
        }

        [Field(Constants.BaudRateFieldName)]
        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

        [Field(Constants.AccessKeyFieldName)]
        public string AccessKey
        {
            get { return accessKey; }
            set { accessKey = value; }
        }

        #endregion

        #region abstract visitor methods

        /// <summary>
        /// Passing this, statically typed Maria301DriverSettings, makes overload resolution pick
        /// the visitor's overload for this class. The same holds for Load and for
        /// configPageCreator.Create.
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
        /// AccessKey is left out; only port number and baud rate are written into
        /// previousDeviceSettings.
        /// </summary>
        public override void FillPreviousSettings(Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            previousDeviceSettings.PortNumber = PortNumber;
            previousDeviceSettings.BaudRate = BaudRate;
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
            public const string Maria301DriverSettingsClassName = "Maria301DriverSettings";

            public const string PortNumberFieldName = "PortNumber";
            public const string BaudRateFieldName = "BaudRate";
            public const string AccessKeyFieldName = "AccessKey";
        }

        #endregion

        #region fields

        private int portNumber;
        private int baudRate;
        private string accessKey;
        
        #endregion
    }
}
