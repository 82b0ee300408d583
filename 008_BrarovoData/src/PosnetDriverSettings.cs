/*
 * Configures a driver with a cash number, a connection interface with both port/baud values and a
 * host address and port, a code page string, and an optional nested customer display settings
 * object. The public constructor sets everything except CodePage, which starts as "" from its
 * initializer. Store, Load and CreateConfigPage dispatch by overload on this. FillPreviousSettings
 * copies the port and host values.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.PosnetDriverSettingsClassName)]
    public class PosnetDriverSettings : DeviceSettings
    {
        #region Constructors

        //This constructor should not be used in C#, it is meant only for rpc!        
        protected PosnetDriverSettings()
            : base()
        {
        }

        /// <summary>
        /// Takes eight positional arguments; cashNumber, portNumber, baudRate and hostPort are ints
        /// and can be swapped without a compile error. customerDisplaySettings is stored as the
        /// same reference that was passed, and null is accepted.
        /// </summary>
        public PosnetDriverSettings(string javaDevice, int cashNumber, ConnectionInterface connectionInterface, int portNumber, int baudRate, string hostAddress, int hostPort, InternalCustomerDisplaySettings customerDisplaySettings)
            : base(javaDevice) 
        {
            this.cashNumber = cashNumber;
            this.connectionInterface = connectionInterface;
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.hostAddress = hostAddress;
            this.hostPort = hostPort;
            this.customerDisplaySettings = customerDisplaySettings;
        }

        #endregion

        #region Properties

        [Field(Constants.CashNumberFieldName)]
        public int CashNumber
        {
            get { return cashNumber; }
            set { cashNumber = value; }
        }

        /// <summary>
        /// The port and host properties exist side by side, and this class stores all of them
        /// whatever ConnectionInterface holds.
        /// </summary>
        [Field(Constants.ConnectionInterfaceFieldName)]            
        public ConnectionInterface ConnectionInterface
        {
            get { return connectionInterface; }
            set { connectionInterface = value; }
        }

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

        [Field(Constants.HostAddressFieldName)]            
        public string HostAddress
        {
            get { return hostAddress; }
            set { hostAddress = value; }
        }

        [Field(Constants.HostPortFieldName)]            
        public int HostPort
        {
            get { return hostPort; }
            set { hostPort = value; }
        }

        /// <summary>
        /// This is the only property here carrying HasDefaultValue. Its field starts as "" and no
        /// constructor sets it.
        /// </summary>
        [Field(Constants.CodePageFieldName), HasDefaultValue]
        public string CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        /// <summary>
        /// A nested data class, null unless passed to the constructor or set here.
        /// InternalCustomerDisplaySettings.CreateDefaultSettings gives a filled instance.
        /// </summary>
        [Field(Constants.CustomerDisplaySettingsName)]
        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }

        #endregion

        #region abstract visitor methods

        /// <summary>
        /// Here this is typed PosnetDriverSettings, so the visitor's overload for this class is
        /// chosen; Load does likewise.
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
        /// Copies four values, port and host alike. CashNumber, CodePage and the display settings
        /// are not exported.
        /// </summary>
        public override void FillPreviousSettings(Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            previousDeviceSettings.PortNumber = PortNumber;
            previousDeviceSettings.BaudRate = BaudRate;
            previousDeviceSettings.HostAddress = HostAddress;
            previousDeviceSettings.HostPort = HostPort;
        }

        #endregion

        #region config page methods

        /// <summary>
        /// Passes this object and the previous settings to the IConfigPageCreator overload for this
        /// type and returns its validator.
        /// </summary>
        public override Framework.Common.IValidator CreateConfigPage(Configuration.IConfigPageCreator configPageCreator, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }

        #endregion

        #region Constants

        

        /// <summary>
        /// These strings are the names handed to the DataClass and Field attributes; the attributes
        /// see them, not the C# member names.
        /// </summary>
        private static class Constants
        {
            public const string PosnetDriverSettingsClassName = "PosnetDriverSettings";

            public const string CashNumberFieldName = "CashNumber";
            public const string ConnectionInterfaceFieldName = "ConnectionInterface";
            public const string PortNumberFieldName = "PortNumber";
            public const string BaudRateFieldName = "BaudRate";
            public const string HostAddressFieldName = "HostAddress";
            public const string HostPortFieldName = "HostPort";
            public const string CodePageFieldName = "CodePage";
            public const string CustomerDisplaySettingsName = "CustomerDisplaySettings";
        }

        #endregion

        #region fields

        private int cashNumber;
        private ConnectionInterface connectionInterface;
        private int portNumber;
        private int baudRate;
        private string hostAddress;
        private int hostPort;
        [HasDefaultValue]
        private string codePage = "";

        private InternalCustomerDisplaySettings customerDisplaySettings;

        #endregion
    }
}
