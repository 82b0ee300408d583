/*
 * Keeps the configuration of a device driver: port number, baud rate, a time-out, an access key, a
 * cash number and two cash drawer ports. The public constructor sets all seven values together,
 * and each is exposed as a read-write property tagged with a Field name from the nested Constants
 * class. Store and Load route the object through a DeviceSettingsVisitor by overload, and
 * FillPreviousSettings copies only port and baud rate. CreateConfigPage passes the object to an
 * IConfigPageCreator.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.Mercury130DriverSettingsClassName)]
    public class Mercury130DriverSettings : DeviceSettings
    {
        #region Constructors

        //This constructor should not be used in C#, it is meant only for rpc!
        protected Mercury130DriverSettings()
            : base()
        {
        }

        /// <summary>
        /// Argument order matters because six of the seven values are int. timeOut comes third,
        /// while cashNumber, cashDrawerCRPort and cashDrawerCOMPort come after the access key, so
        /// swapping two ints still compiles. Every value is stored without a range check.
        /// </summary>
        public Mercury130DriverSettings(string javaDevice, int portNumber, int baudRate, int timeOut, string accessKey, int cashNumber, int cashDrawerCRPort, int cashDrawerCOMPort)
            : base(javaDevice) 
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.timeOut = timeOut;
            this.accessKey = accessKey;
            this.cashNumber = cashNumber;
            this.cashDrawerCRPort = cashDrawerCRPort;
            this.cashDrawerCOMPort = cashDrawerCOMPort;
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

        [Field(Constants.TimeOutFieldName)]           
        public int TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
        }

        [Field(Constants.AccessKeyFieldName)]            
        public string AccessKey
        {
            get { return accessKey; }
            set { accessKey = value; }
        }

        [Field(Constants.CashNumberFieldName)]
        public int CashNumber
        {
            get { return cashNumber; }
            set { cashNumber = value; }
        }

        /// <summary>
        /// The attribute name is taken from CashDrawerCRPortName. The value is stored as given with
        /// no range check, and the same applies to CashDrawerCOMPort below.
        /// </summary>
        [Field(Constants.CashDrawerCRPortName)]
        public int CashDrawerCRPort
        {
            get { return cashDrawerCRPort; }
            set { cashDrawerCRPort = value; }
        }

        [Field(Constants.CashDrawerCOMPortName)]
        public int CashDrawerCOMPort
        {
            get { return cashDrawerCOMPort; }
            set { cashDrawerCOMPort = value; }
        }


        #endregion

        #region abstract visitor methods

        /// <summary>
        /// visitor.Store(this) resolves at compile time to the overload taking
        /// Mercury130DriverSettings. A single override inherited from DeviceSettings would bind to
        /// a base-typed overload instead, which is why each settings class keeps its own.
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
        /// TimeOut, AccessKey, CashNumber and both drawer ports stay out of the previous settings;
        /// only PortNumber and BaudRate are copied.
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

        

        /// <summary>
        /// Each string here is the name handed to the DataClass or a Field attribute. Editing one
        /// renames that entry as the attribute sees it, independent of the C# property name.
        /// </summary>
        private static class Constants
        {
            public const string Mercury130DriverSettingsClassName = "Mercury130DriverSettings";

            public const string PortNumberFieldName = "PortNumber";
            public const string BaudRateFieldName = "BaudRate";
            public const string TimeOutFieldName = "TimeOut";
            public const string AccessKeyFieldName = "AccessKey";
            public const string CashNumberFieldName = "CashNumber";
            public const string CashDrawerCRPortName = "CashDrawerCRPort";
            public const string CashDrawerCOMPortName = "CashDrawerCOMPort";
        }

        #endregion

        #region fields

        private int portNumber;
        private int baudRate;
        private int timeOut;
        private string accessKey;
        private int cashNumber;
        private int cashDrawerCRPort;
        private int cashDrawerCOMPort;
        
        #endregion
    }
}
