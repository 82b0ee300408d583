/*
 * Configures a driver reached either through a port and baud rate or through a host address and
 * port, chosen by a ConnectionInterface. It also holds a taxation system, a protocol version
 * string, and font and code page options. Fields marked HasDefaultValue get their starting values
 * from field initializers, which C# runs before every constructor body, so all three constructors
 * see them. TaxationSystem is the one property whose setter refuses null. Store, Load and
 * CreateConfigPage dispatch by overload on this, and FillPreviousSettings copies both the port and
 * the host values.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.PiritFnDriverSettingsClassName)]
    public class PiritFnDriverSettings : DeviceSettings
    {
        #region Constructors

        //This constructor should not be used in C#, it is meant only for rpc!        
        protected PiritFnDriverSettings()
            : base()
        {
        }

        /// <summary>
        /// Sets the five connection and protocol values and forwards javaDevice. HostAddress,
        /// HostPort, and the font and code page fields keep their initializer defaults until set
        /// through properties.
        /// </summary>
        public PiritFnDriverSettings(string javaDevice, ConnectionInterface connectionInterface, int portNumber, int baudRate, TaxationSystem taxationSystem, string ofdProtocolVersion)
            : base(javaDevice) 
        {
            this.connectionInterface = connectionInterface;
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.taxationSystem = taxationSystem;
            this.ofdProtocolVersion = ofdProtocolVersion;
        }

        #endregion
        /// <summary>
        /// Has no base(...) clause, so the DeviceSettings parameterless constructor runs and no
        /// javaDevice is passed. Only taxationSystem is set here, and it is written to the field
        /// directly rather than through the null-checking setter.
        /// </summary>
        public PiritFnDriverSettings(TaxationSystem taxationSystem)
        {
            this.taxationSystem = taxationSystem;
        }

        #region Properties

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

        [Field(Constants.HostAddressFieldName), HasDefaultValue]
        public string HostAddress
        {
            get { return hostAddress; }
            set { hostAddress = value; }
        }

        [Field(Constants.HostPortFieldName), HasDefaultValue]
        public int HostPort
        {
            get { return hostPort; }
            set { hostPort = value; }
        }

        /// <summary>
        /// NotNullField on both the property and the field marks the value as required. The setter
        /// enforces this in C# by throwing ArgumentNullException with the parameter name value.
        /// </summary>
        [Field(Constants.TaxationSystemFieldName), NotNullField]            
        public TaxationSystem TaxationSystem
        {
            get { return taxationSystem; }
            set
            {
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                taxationSystem = value;
            }
        }

        [Field(Constants.OfdProtocolVersionFieldName)]
        public string OfdProtocolVersion
        {
            get { return ofdProtocolVersion; }
            set { ofdProtocolVersion = value; }
        }

        /// <summary>
        /// Starts at 44 from the field initializer; any other value is stored without checks.
        /// </summary>
        [Field(Constants.Font0WidthFieldName), HasDefaultValue]
        public int Font0Width
        {
            get
            {
                return this.font0Width;
            }
            set
            {
                this.font0Width = value;
            }
        }

        [Field(Constants.Font0AttributeFieldName), HasDefaultValue]
        public int Font0Attribute
        {
            get
            {
                return this.font0Attribute;
            }
            set
            {
                this.font0Attribute = value;
            }
        }

        [Field(Constants.CodePageFieldName), HasDefaultValue]
        public string CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        #endregion

        #region abstract visitor methods

        /// <summary>
        /// The call binds to the visitor overload for PiritFnDriverSettings; Load below does the
        /// same with visitor.Load.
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
        /// Copies port and host values together, so the previous settings keep both sets whichever
        /// ConnectionInterface is selected. HostAddress is "" and HostPort 0 unless they were
        /// changed.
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
        /// Returns the IValidator the creator builds for this type, passing the previous settings
        /// along as received.
        /// </summary>
        public override Framework.Common.IValidator CreateConfigPage(Configuration.IConfigPageCreator configPageCreator, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }

        #endregion

        #region Constants

        

        private static class Constants
        {
            public const string PiritFnDriverSettingsClassName = "PiritFnDriverSettings";

            public const string ConnectionInterfaceFieldName = "ConnectionInterface";
            public const string PortNumberFieldName = "PortNumber";
            public const string BaudRateFieldName = "BaudRate";
            public const string HostAddressFieldName = "HostAddress";
            public const string HostPortFieldName = "HostPort";
            public const string TaxationSystemFieldName = "TaxationSystem";
            public const string OfdProtocolVersionFieldName = "OfdProtocolVersion";
            public const string Font0WidthFieldName = "Font0Width";
            public const string Font0AttributeFieldName = "Font0Attribute";
            public const string CodePageFieldName = "CodePage";
        }

        #endregion

        #region fields

        private ConnectionInterface connectionInterface;
        private int portNumber;
        private int baudRate;
        /// <summary>
        /// Starts as "" rather than null, so a new object reports an empty host address; hostPort
        /// starts at 0.
        /// </summary>
        [HasDefaultValue]
        private string hostAddress = "";
        [HasDefaultValue]
        private int hostPort;
        [NotNullField]
        private TaxationSystem taxationSystem;
        private string ofdProtocolVersion;
        /// <summary>
        /// The fixed defaults are width 44, attribute 0 and code page "866". They apply to objects
        /// from every constructor, including the protected parameterless one, because initializers
        /// run first.
        /// </summary>
        [HasDefaultValue]
        private int font0Width = 44;
        [HasDefaultValue]
        private int font0Attribute = 0;
        [HasDefaultValue]
        private string codePage = "866";
        
        #endregion
    }
}
