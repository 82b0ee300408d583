/*
 * Stores port number, baud rate, cash number, access key and a drawer options integer for one
 * device driver. The class gets a DataClass name and each property a Field name, both from the
 * nested Constants class. The visitor methods and CreateConfigPage dispatch by overload on this,
 * and FillPreviousSettings exports only port and baud rate.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.MercuryDriverSettingsClassName)]
    public class MercuryDriverSettings : DeviceSettings
    {
        #region Constructors

        //This constructor should not be used in C#, it is meant only for rpc!
        protected MercuryDriverSettings()
            : base()
        {
        }

        /// <summary>
        /// Here cashNumber comes before accessKey and drawerOptions is last. All arguments except
        /// the string are ints, so they are positional and easy to swap, and none are checked.
        /// </summary>
        public MercuryDriverSettings(string javaDevice, int portNumber, int baudRate, int cashNumber, string accessKey, int drawerOptions)
            : base(javaDevice) 
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.cashNumber = cashNumber;
            this.accessKey = accessKey;
            this.drawerOptions = drawerOptions;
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

        [Field(Constants.CashNumberFieldName)]            
        public int CashNumber
        {
            get { return cashNumber; }
            set { cashNumber = value; }
        }

        [Field(Constants.AccessKeyFieldName)]            
        public string AccessKey
        {
            get { return accessKey; }
            set { accessKey = value; }
        }

        /// <summary>
        /// DrawerOptions is a plain int kept as given; this class gives no meaning to its bits or
        /// values.
        /// </summary>
        [Field(Constants.DrawerOptionsName)]                        
        public int DrawerOptions
        {
            get { return drawerOptions; }
            set { drawerOptions = value; }
        }

        #endregion

        #region abstract visitor methods

        /// <summary>
        /// The call with this binds to the visitor overload for MercuryDriverSettings rather than a
        /// base-class overload, because the static type of this is this class.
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
        /// CashNumber, AccessKey and DrawerOptions are not copied; the previous settings receive
        /// port and baud rate only.
        /// </summary>
        public override void FillPreviousSettings(Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            previousDeviceSettings.PortNumber = PortNumber;
            previousDeviceSettings.BaudRate = BaudRate;
        }

        #endregion

        #region config page methods

        /// <summary>
        /// Returns whatever validator the creator builds for this type, passing the previous
        /// settings on as received from the caller.
        /// </summary>
        public override Framework.Common.IValidator CreateConfigPage(Configuration.IConfigPageCreator configPageCreator, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }

        #endregion

        #region Constants

        

        private static class Constants
        {
            public const string MercuryDriverSettingsClassName = "MercuryDriverSettings";

            public const string PortNumberFieldName = "PortNumber";
            public const string BaudRateFieldName = "BaudRate";
            public const string CashNumberFieldName = "CashNumber";
            public const string AccessKeyFieldName = "AccessKey";
            public const string DrawerOptionsName = "DrawerOptions";
        }

        #endregion

        #region fields

        private int portNumber;
        private int baudRate;
        private int cashNumber;
        private string accessKey;
        private int drawerOptions;
        
        #endregion
    }
}
