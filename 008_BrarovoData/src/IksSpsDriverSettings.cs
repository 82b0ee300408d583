/*
 * Holds the port number, baud rate, cashier PIN and nested customer display settings for one
 * device driver, and plugs them into the shared DeviceSettings machinery. The DataClass and Field
 * attributes tag the class and each property with names taken from the nested Constants class.
 * Store and Load hand the object to a DeviceSettingsVisitor. FillPreviousSettings copies port and
 * baud rate into a PreviousDeviceSettings. CreateConfigPage asks an IConfigPageCreator for the
 * editing page, passing both this object and the previous settings.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.IksSpsDriverSettingsClassName)]            
    public class IksSpsDriverSettings : DeviceSettings
    {
        #region Constructors

        //This constructor should not be used in C#, it is meant only for rpc!
        protected IksSpsDriverSettings()
            : base()
        {
        }

        /// <summary>
        /// Forwards javaDevice only to the DeviceSettings constructor and keeps the other four
        /// arguments as given. customerDisplaySettings is stored as passed, so a null argument
        /// leaves CustomerDisplaySettings null.
        /// </summary>
        public IksSpsDriverSettings(string javaDevice, int portNumber, int baudRate, int cashierPin, InternalCustomerDisplaySettings customerDisplaySettings)
            : base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.cashierPin = cashierPin;
            this.customerDisplaySettings = customerDisplaySettings;
        }

        #endregion

        #region Properties

        [Field(Constants.PortNumberFieldName)]                        
        public int PortNumber
        {
            get { return portNumber; }
            set { portNumber = value; }
        }

        [Field(Constants.BaudRateFieldName)]           
        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

        [Field(Constants.CashierPinName)]                
        public int CashierPin
        {
            get { return cashierPin; }
            set { cashierPin = value; }
        }

        [Field(Constants.CustomerDisplaySettingsName)]
        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }

        #endregion

        #region abstract visitor methods

        /// <summary>
        /// Here this has the static type IksSpsDriverSettings, so the compiler binds visitor.Store
        /// to the overload for exactly this class. Load below works the same way.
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
        /// Copies only PortNumber and BaudRate; CashierPin and the display settings are not carried
        /// into the previous settings.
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
            public const string IksSpsDriverSettingsClassName = "IksSpsDriverSettings";

            public const string PortNumberFieldName = "PortNumber";
            public const string BaudRateFieldName = "BaudRate";
            public const string CashierPinName = "CashierPin";
            public const string CustomerDisplaySettingsName = "CustomerDisplaySettings";
        }

        #endregion

        #region fields

        private int portNumber;
        private int baudRate;
        private int cashierPin;

        private InternalCustomerDisplaySettings customerDisplaySettings;

        #endregion


        /// <summary>
        /// Accepts a password only if it is non-empty and int.TryParse succeeds. For example,
        /// "1234" and "-5" pass, "" and "12a" fail, and "99999999999" fails because it is outside
        /// the Int32 range. A null pass throws NullReferenceException at pass.Length before
        /// TryParse runs.
        /// </summary>
        public override bool ValidatePassword(string pass)
        {
            int val;
            return pass.Length > 0 && int.TryParse(pass, out val);
        }
    }
}
