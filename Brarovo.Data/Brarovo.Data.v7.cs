namespace Brarovo.Data
{
    // Built from 008's single-type files (same members or more): this copy stays out of the build.
#if REPEAT_OF_008_SINGLE_TYPE_FILES
    /// <summary>
    /// Contains settings of the customer display.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("InternalCustomerDisplaySettings")]
    public partial class InternalCustomerDisplaySettings
    {
        /// <summary>
        /// Displays if the customer display should turn on.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private bool isEnabled;
        
        /// <summary>
        /// A new instance uses the HasDefaultValue initializers: the display is off, the idle text
        /// is empty, and the layout is 20 characters by 2 rows. None of the setters check their
        /// values, so whatever a caller assigns is stored as given.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
            }
        }
        
        /// <summary>
        /// Idle text when turned in the system, but there is no payment.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private string idleText = "";
        
        /// <summary>
        /// The idle text starts as an empty string, not null. The setter stores null if null is
        /// assigned, so readers cannot count on a non-null value once it has been set.
        /// </summary>
        public string IdleText
        {
            get
            {
                return this.idleText;
            }
            set
            {
                this.idleText = value;
            }
        }
        
        /// <summary>
        /// Character count per line.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int chars = 20;
        
        /// <summary>
        /// Chars and Rows are stored separately, and the display capacity is their product. With
        /// the defaults that is 20 × 2 = 40 character cells. Zero or negative values are not
        /// rejected.
        /// </summary>
        public int Chars
        {
            get
            {
                return this.chars;
            }
            set
            {
                this.chars = value;
            }
        }
        
        /// <summary>
        /// Rows count.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int rows = 2;
        
        public int Rows
        {
            get
            {
                return this.rows;
            }
            set
            {
                this.rows = value;
            }
        }
    }
#endif
    
    /// <summary>
    /// Configuration of communication with driver for Maria 301 FP fiscal printer.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("Maria301DriverSettings")]
    public partial class Maria301DriverSettings : DeviceSettings
    {
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Access key.
        /// </summary>
        private string accessKey;
        
        /// <summary>
        /// Leaves the port and baud rate at 0 and the access key null. Only derived classes or
        /// reflection can reach it.
        /// </summary>
        protected Maria301DriverSettings()
        {
        }
        
        /// <summary>
        /// javaDevice is handed to DeviceSettings. This class stores only its own three values.
        /// </summary>
        public Maria301DriverSettings(string javaDevice, int portNumber, int baudRate, string accessKey) : 
                base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.accessKey = accessKey;
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
        
        public string AccessKey
        {
            get
            {
                return this.accessKey;
            }
            set
            {
                this.accessKey = value;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with driver for Mercury 130Ф fiscal register.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("Mercury130DriverSettings")]
    public partial class Mercury130DriverSettings : DeviceSettings
    {
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Time out.
        /// </summary>
        private int timeOut;
        
        /// <summary>
        /// Access key.
        /// </summary>
        private string accessKey;
        
        /// <summary>
        /// Cash number.
        /// </summary>
        private int cashNumber;
        
        /// <summary>
        /// CR port number for cash drawer.
        /// </summary>
        private int cashDrawerCRPort;
        
        /// <summary>
        /// Cash drawer COM port.
        /// </summary>
        private int cashDrawerCOMPort;
        
        /// <summary>
        /// Leaves every number at 0 and the access key null.
        /// </summary>
        protected Mercury130DriverSettings()
        {
        }
        
        /// <summary>
        /// The cash drawer has two separate port numbers, CR and COM. Both are stored as given,
        /// with no check that they differ or that only one is set.
        /// </summary>
        public Mercury130DriverSettings(string javaDevice, int portNumber, int baudRate, int timeOut, string accessKey, 
                int cashNumber, int cashDrawerCRPort, int cashDrawerCOMPort) : 
                base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.timeOut = timeOut;
            this.accessKey = accessKey;
            this.cashNumber = cashNumber;
            this.cashDrawerCRPort = cashDrawerCRPort;
            this.cashDrawerCOMPort = cashDrawerCOMPort;
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
        
        /// <summary>
        /// A plain int with no unit given here. It is 0 after the protected constructor and is not
        /// range-checked.
        /// </summary>
        public int TimeOut
        {
            get
            {
                return this.timeOut;
            }
            set
            {
                this.timeOut = value;
            }
        }
        
        public string AccessKey
        {
            get
            {
                return this.accessKey;
            }
            set
            {
                this.accessKey = value;
            }
        }
        
        public int CashNumber
        {
            get
            {
                return this.cashNumber;
            }
            set
            {
                this.cashNumber = value;
            }
        }
        
        public int CashDrawerCRPort
        {
            get
            {
                return this.cashDrawerCRPort;
            }
            set
            {
                this.cashDrawerCRPort = value;
            }
        }
        
        public int CashDrawerCOMPort
        {
            get
            {
                return this.cashDrawerCOMPort;
            }
            set
            {
                this.cashDrawerCOMPort = value;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with driver for Mercury Fp fiscal printer.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("MercuryDriverSettings")]
    public partial class MercuryDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Cash number.
        /// </summary>
        private int cashNumber;
        
        /// <summary>
        /// Access key.
        /// </summary>
        private string accessKey;
        
        /// <summary>
        /// Cash drawer options.
        /// </summary>
        private int drawerOptions;
        
        /// <summary>
        /// Leaves every number at 0 and the access key null.
        /// </summary>
        protected MercuryDriverSettings()
        {
        }
        
        public MercuryDriverSettings(string javaDevice, int portNumber, int baudRate, int cashNumber, string accessKey, 
                int drawerOptions) : 
                base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.cashNumber = cashNumber;
            this.accessKey = accessKey;
            this.drawerOptions = drawerOptions;
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
        
        public int CashNumber
        {
            get
            {
                return this.cashNumber;
            }
            set
            {
                this.cashNumber = value;
            }
        }
        
        public string AccessKey
        {
            get
            {
                return this.accessKey;
            }
            set
            {
                this.accessKey = value;
            }
        }
        
        /// <summary>
        /// A plain int. No option values are defined or checked here.
        /// </summary>
        public int DrawerOptions
        {
            get
            {
                return this.drawerOptions;
            }
            set
            {
                this.drawerOptions = value;
            }
        }
    }
    
    /// <summary>
    /// The settings of OPOS page printer.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("OPOSPrinterDriverSettings")]
    public partial class OPOSPrinterDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Printer name.
        /// </summary>
        private string printerName;
        
        /// <summary>
        /// Font 0 width.
        /// </summary>
        private int font0Width;
        
        /// <summary>
        /// Font 1 width.
        /// </summary>
        private int font1Width;
        
        /// <summary>
        /// Font 2 width.
        /// </summary>
        private int font2Width;
        
        /// <summary>
        /// Leaves the printer name null and all three font widths at 0.
        /// </summary>
        protected OPOSPrinterDriverSettings()
        {
        }
        
        public OPOSPrinterDriverSettings(string javaDevice, string printerName, int font0Width, int font1Width, int font2Width) : 
                base(javaDevice)
        {
            this.printerName = printerName;
            this.font0Width = font0Width;
            this.font1Width = font1Width;
            this.font2Width = font2Width;
        }
        
        public string PrinterName
        {
            get
            {
                return this.printerName;
            }
            set
            {
                this.printerName = value;
            }
        }
        
        /// <summary>
        /// The three font widths are independent and stored as given, with no ordering or range
        /// check.
        /// </summary>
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
        
        public int Font1Width
        {
            get
            {
                return this.font1Width;
            }
            set
            {
                this.font1Width = value;
            }
        }
        
        public int Font2Width
        {
            get
            {
                return this.font2Width;
            }
            set
            {
                this.font2Width = value;
            }
        }
    }
    
    /// <summary>
    /// The settings of OPOS register.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("OPOSRegisterDriverSettings")]
    public partial class OPOSRegisterDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Register name.
        /// </summary>
        private string registerName;
        
        /// <summary>
        /// Cash payment identifier.
        /// </summary>
        private string cashPaymentId;
        
        /// <summary>
        /// Card payment id.
        /// </summary>
        private string cardPaymentId;
        
        /// <summary>
        /// Leaves the register name and both payment identifiers null.
        /// </summary>
        protected OPOSRegisterDriverSettings()
        {
        }
        
        public OPOSRegisterDriverSettings(string javaDevice, string registerName, string cashPaymentId, string cardPaymentId) : 
                base(javaDevice)
        {
            this.registerName = registerName;
            this.cashPaymentId = cashPaymentId;
            this.cardPaymentId = cardPaymentId;
        }
        
        public string RegisterName
        {
            get
            {
                return this.registerName;
            }
            set
            {
                this.registerName = value;
            }
        }
        
        /// <summary>
        /// Payment identifiers are free strings. Nothing here stops the cash and card identifiers
        /// from being equal or empty.
        /// </summary>
        public string CashPaymentId
        {
            get
            {
                return this.cashPaymentId;
            }
            set
            {
                this.cashPaymentId = value;
            }
        }
        
        public string CardPaymentId
        {
            get
            {
                return this.cardPaymentId;
            }
            set
            {
                this.cardPaymentId = value;
            }
        }
    }
    
    /// <summary>
    /// The list of OPOS devices found by JavaPos agent.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("OposDeviceList")]
    public partial class OposDeviceList : AgentOkResult
    {
        /// <summary>
        /// List of OPOS devices found.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField, Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.List<string> oposDevices = new System.Collections.Generic.List<string>();
        
        /// <summary>
        /// The device list is still created here, because the field initializer runs in every
        /// constructor.
        /// </summary>
        protected OposDeviceList()
        {
        }
        
        /// <summary>
        /// Every argument goes to AgentOkResult. The device list starts empty and is filled through
        /// OposDevices after construction, so an empty list also means no devices were added.
        /// </summary>
        public OposDeviceList(System.Nullable<System.Guid> agentId, long localTime, string name, System.Nullable<System.Guid> taskId, bool success, string message, bool warnings)
        : 
                base(agentId, localTime, name, taskId, success, message, warnings)
        {
        }
        
        /// <summary>
        /// Get-only over a readonly field, so the list instance can never be replaced or set to
        /// null, which is how NotNullField holds. Callers add, remove or clear entries in place.
        /// Duplicate names are not prevented.
        /// </summary>
        public System.Collections.Generic.List<string> OposDevices
        {
            get
            {
                return this.oposDevices;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with driver for PilotFP410K fiscal printer.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PilotFP410KDriverSettings")]
    public partial class PilotFP410KDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Leaves the port number at 0.
        /// </summary>
        protected PilotFP410KDriverSettings()
        {
        }
        
        public PilotFP410KDriverSettings(string javaDevice, int portNumber) : 
                base(javaDevice)
        {
            this.portNumber = portNumber;
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with driver for Pirit fiscal printer.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PiritDriverSettings")]
    public partial class PiritDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Leaves the port and baud rate at 0.
        /// </summary>
        protected PiritDriverSettings()
        {
        }
        
        public PiritDriverSettings(string javaDevice, int portNumber, int baudRate) : 
                base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with driver for Pirit fiscal printer (new one, with an internal fiscal storage
    /// inside).
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PiritFnDriverSettings")]
    public partial class PiritFnDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Interface type.
        /// </summary>
        private ConnectionInterface connectionInterface;
        
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Server host address for TCP/IP interface.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private string hostAddress = "";
        
        /// <summary>
        /// Server port for TCP/IP interface.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int hostPort;
        
        /// <summary>
        /// Taxation systems.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField]
        private TaxationSystem taxationSystem;
        
        /// <summary>
        /// OFD protocol version.
        /// </summary>
        private string ofdProtocolVersion;
        
        /// <summary>
        /// Number of symbols for font 0.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int font0Width = 44;
        
        /// <summary>
        /// Attribute for font 0.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int font0Attribute;
        
        /// <summary>
        /// Desired code page.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private string codePage = "866";
        
        /// <summary>
        /// Field initializers run in every constructor, so even this one leaves font 0 width at 44,
        /// the code page at "866", the host address at "" and the host port at 0. The taxation
        /// system stays null here despite NotNullField.
        /// </summary>
        protected PiritFnDriverSettings()
        {
        }
        
        /// <summary>
        /// Host address and host port are not parameters. They stay "" and 0 until they are set
        /// through HostAddress and HostPort, whichever connection interface is chosen.
        /// </summary>
        public PiritFnDriverSettings(string javaDevice, ConnectionInterface connectionInterface, int portNumber, int baudRate, 
                TaxationSystem taxationSystem, string ofdProtocolVersion) : 
                base(javaDevice)
        {
            this.connectionInterface = connectionInterface;
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            // The field is written directly here, so the null check in the TaxationSystem setter
            // only covers assignments made through the property.
            this.taxationSystem = taxationSystem;
            this.ofdProtocolVersion = ofdProtocolVersion;
        }
        
        /// <summary>
        /// This constructor has no javaDevice argument and no base call, so the parameterless
        /// DeviceSettings constructor runs. The connection interface keeps its enum default, port
        /// and baud rate stay 0, and the OFD version stays null. Host address, font width and code
        /// page keep their initializer values.
        /// </summary>
        public PiritFnDriverSettings(TaxationSystem taxationSystem)
        {
            this.taxationSystem = taxationSystem;
        }
        
        public ConnectionInterface ConnectionInterface
        {
            get
            {
                return this.connectionInterface;
            }
            set
            {
                this.connectionInterface = value;
            }
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
        
        /// <summary>
        /// For the TCP/IP interface. It defaults to an empty string rather than null, unlike
        /// HostAddress in PosnetDriverSettings, which has no initializer.
        /// </summary>
        public string HostAddress
        {
            get
            {
                return this.hostAddress;
            }
            set
            {
                this.hostAddress = value;
            }
        }
        
        public int HostPort
        {
            get
            {
                return this.hostPort;
            }
            set
            {
                this.hostPort = value;
            }
        }
        
        public TaxationSystem TaxationSystem
        {
            get
            {
                return this.taxationSystem;
            }
            set
            {
                // The check runs before the assignment, so a rejected null leaves the previous
                // taxation system in place.
                if ((value == null))
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.taxationSystem = value;
            }
        }
        
        public string OfdProtocolVersion
        {
            get
            {
                return this.ofdProtocolVersion;
            }
            set
            {
                this.ofdProtocolVersion = value;
            }
        }
        
        /// <summary>
        /// Number of symbols per line for font 0, 44 by default. Neither it nor the attribute below
        /// is range-checked.
        /// </summary>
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
        
        /// <summary>
        /// The code page is held as a string with a default of "866". It is not parsed or validated
        /// here.
        /// </summary>
        public string CodePage
        {
            get
            {
                return this.codePage;
            }
            set
            {
                this.codePage = value;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with driver for serial/parallel printer.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PortWriterDriverSettings")]
    public partial class PortWriterDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Port type.
        /// </summary>
        private string portType;
        
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Serial port flow control.
        /// </summary>
        private SerialPortFlowControl flowControl;
        
        /// <summary>
        /// Tcp host address.
        /// </summary>
        private string addr;
        
        /// <summary>
        /// Printer name.
        /// </summary>
        private string printerName;
        
        /// <summary>
        /// Wait prior send time for parallel port.
        /// </summary>
        private int waitPriorSend;
        
        /// <summary>
        /// Wait while send time for parallel port.
        /// </summary>
        private int waitWhileSend;
        
        /// <summary>
        /// Used font family for the printing (Courier New, if empty).
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private string fontFamily = "";
        
        /// <summary>
        /// Used font size for the printing.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int fontSize = 12;
        
        /// <summary>
        /// Indicates that the printing must use bold font.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private bool fontBold;
        
        /// <summary>
        /// Indicates that spooler should be enabled for this printer.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private bool spoolerEnabled;
        
        /// <summary>
        /// Ping iterval for the printer spooler in milliseconds.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int spoolerPingInterval = 10;
        
        /// <summary>
        /// Printer spooler's task expiry duration in seconds.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int spoolerTaskExpiryDuration = 600;
        
        /// <summary>
        /// Indicates that detailed information about printing should be logged to help diagnose problems.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private bool enableVerbosePrintingLog;
        
        /// <summary>
        /// Page settings.
        /// </summary>
        private PrinterPageSettings pageSettings;
        
        /// <summary>
        /// Printer buffer settings.
        /// </summary>
        private PrinterBufferSettings printerBufferSettings;
        
        /// <summary>
        /// Raw command settings.
        /// </summary>
        private PrinterRawCommandSettings rawCommandSettings;
        
        /// <summary>
        /// Used for RPC, works as default constructor from .NET
        /// </summary>
        [System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, b" +
            "ecause it is intended for RPC purposes only.")]
        public PortWriterDriverSettings()
        {
        }
        
        /// <summary>
        /// Takes only connection details and parallel port wait times. Font, spooler and logging
        /// settings keep their initializer values. The page, buffer and raw command settings stay
        /// null until they are assigned through their properties.
        /// </summary>
        public PortWriterDriverSettings(string javaDevice, string portType, int portNumber, int baudRate, 
                SerialPortFlowControl flowControl, string addr, string printerName, int waitPriorSend, int waitWhileSend) : 
                base(javaDevice)
        {
            this.portType = portType;
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.flowControl = flowControl;
            this.addr = addr;
            this.printerName = printerName;
            this.waitPriorSend = waitPriorSend;
            this.waitWhileSend = waitWhileSend;
        }
        
        /// <summary>
        /// PortType is a free string. The serial fields, the TCP address, the printer name and the
        /// parallel wait times are all stored whatever type is chosen. Nothing here clears the ones
        /// that don't apply.
        /// </summary>
        public string PortType
        {
            get
            {
                return this.portType;
            }
            set
            {
                this.portType = value;
            }
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
        
        public SerialPortFlowControl FlowControl
        {
            get
            {
                return this.flowControl;
            }
            set
            {
                this.flowControl = value;
            }
        }
        
        public string Addr
        {
            get
            {
                return this.addr;
            }
            set
            {
                this.addr = value;
            }
        }
        
        public string PrinterName
        {
            get
            {
                return this.printerName;
            }
            set
            {
                this.printerName = value;
            }
        }
        
        /// <summary>
        /// Both wait times are plain ints that are 0 unless passed in. No range check is made.
        /// </summary>
        public int WaitPriorSend
        {
            get
            {
                return this.waitPriorSend;
            }
            set
            {
                this.waitPriorSend = value;
            }
        }
        
        public int WaitWhileSend
        {
            get
            {
                return this.waitWhileSend;
            }
            set
            {
                this.waitWhileSend = value;
            }
        }
        
        /// <summary>
        /// The stored default is an empty string, not null. The setter does not normalise, so null
        /// or whitespace is kept as given.
        /// </summary>
        public string FontFamily
        {
            get
            {
                return this.fontFamily;
            }
            set
            {
                this.fontFamily = value;
            }
        }
        
        /// <summary>
        /// 12 by default, with no range check, so 0 or a negative size is stored as given.
        /// </summary>
        public int FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                this.fontSize = value;
            }
        }
        
        public bool FontBold
        {
            get
            {
                return this.fontBold;
            }
            set
            {
                this.fontBold = value;
            }
        }
        
        /// <summary>
        /// The spooler is off by default. The ping interval and expiry below are kept even while it
        /// is off.
        /// </summary>
        public bool SpoolerEnabled
        {
            get
            {
                return this.spoolerEnabled;
            }
            set
            {
                this.spoolerEnabled = value;
            }
        }
        
        /// <summary>
        /// In milliseconds. The default of 10 ms allows up to 1000 / 10 = 100 pings per second. A
        /// value of 0 is not rejected.
        /// </summary>
        public int SpoolerPingInterval
        {
            get
            {
                return this.spoolerPingInterval;
            }
            set
            {
                this.spoolerPingInterval = value;
            }
        }
        
        /// <summary>
        /// In seconds. The default of 600 s is 10 minutes, which at the default ping interval spans
        /// 600,000 / 10 = 60,000 ping periods.
        /// </summary>
        public int SpoolerTaskExpiryDuration
        {
            get
            {
                return this.spoolerTaskExpiryDuration;
            }
            set
            {
                this.spoolerTaskExpiryDuration = value;
            }
        }
        
        public bool EnableVerbosePrintingLog
        {
            get
            {
                return this.enableVerbosePrintingLog;
            }
            set
            {
                this.enableVerbosePrintingLog = value;
            }
        }
        
        /// <summary>
        /// Null unless assigned. The PrinterPageSettings defaults, such as 203 DPI and zero
        /// margins, exist only once an instance has been created and set here.
        /// </summary>
        public PrinterPageSettings PageSettings
        {
            get
            {
                return this.pageSettings;
            }
            set
            {
                this.pageSettings = value;
            }
        }
        
        /// <summary>
        /// Null unless assigned. Even when it is present, buffer control is off until
        /// BufferControlEnabled is set.
        /// </summary>
        public PrinterBufferSettings PrinterBufferSettings
        {
            get
            {
                return this.printerBufferSettings;
            }
            set
            {
                this.printerBufferSettings = value;
            }
        }
        
        /// <summary>
        /// Null unless assigned. The command strings inside it are also null until set.
        /// </summary>
        public PrinterRawCommandSettings RawCommandSettings
        {
            get
            {
                return this.rawCommandSettings;
            }
            set
            {
                this.rawCommandSettings = value;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with driver for Posnet Econ POS 003/004 card reader
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PosnetDriverSettings")]
    public partial class PosnetDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Cash number.
        /// </summary>
        private int cashNumber;
        
        /// <summary>
        /// Code page for sent text.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private string codePage = "";
        
        /// <summary>
        /// Interface type.
        /// </summary>
        private ConnectionInterface connectionInterface;
        
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Host address for TCP/IP interface.
        /// </summary>
        private string hostAddress;
        
        /// <summary>
        /// Host port for TCP/IP interface.
        /// </summary>
        private int hostPort;
        
        /// <summary>
        /// Customer display settings.
        /// </summary>
        private InternalCustomerDisplaySettings customerDisplaySettings;
        
        /// <summary>
        /// The code page still gets its "" initializer. The host address and customer display
        /// settings stay null, and the numeric values stay 0.
        /// </summary>
        protected PosnetDriverSettings()
        {
        }
        
        /// <summary>
        /// The code page is not a parameter and stays "" until it is set. The customer display
        /// settings may be null. When an object is given, the same reference is kept, so later
        /// changes to it show through here.
        /// </summary>
        public PosnetDriverSettings(string javaDevice, int cashNumber, ConnectionInterface connectionInterface, int portNumber, 
                int baudRate, string hostAddress, int hostPort, InternalCustomerDisplaySettings customerDisplaySettings) : 
                base(javaDevice)
        {
            this.cashNumber = cashNumber;
            this.connectionInterface = connectionInterface;
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.hostAddress = hostAddress;
            this.hostPort = hostPort;
            this.customerDisplaySettings = customerDisplaySettings;
        }
        
        public int CashNumber
        {
            get
            {
                return this.cashNumber;
            }
            set
            {
                this.cashNumber = value;
            }
        }
        
        public ConnectionInterface ConnectionInterface
        {
            get
            {
                return this.connectionInterface;
            }
            set
            {
                this.connectionInterface = value;
            }
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
        
        /// <summary>
        /// No initializer, so this is null after the protected constructor unless it is set.
        /// </summary>
        public string HostAddress
        {
            get
            {
                return this.hostAddress;
            }
            set
            {
                this.hostAddress = value;
            }
        }
        
        public int HostPort
        {
            get
            {
                return this.hostPort;
            }
            set
            {
                this.hostPort = value;
            }
        }
        
        public string CodePage
        {
            get
            {
                return this.codePage;
            }
            set
            {
                this.codePage = value;
            }
        }
        
        /// <summary>
        /// Null unless passed in or assigned. The 20 × 2 display defaults exist only once an
        /// InternalCustomerDisplaySettings object has been created.
        /// </summary>
        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get
            {
                return this.customerDisplaySettings;
            }
            set
            {
                this.customerDisplaySettings = value;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with driver for Posnet Econ POS VI thermal receipt printer.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PosnetThermalDriverSettings")]
    public partial class PosnetThermalDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Leaves the port and baud rate at 0.
        /// </summary>
        protected PosnetThermalDriverSettings()
        {
        }
        
        public PosnetThermalDriverSettings(string javaDevice, int portNumber, int baudRate) : 
                base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with powerslave device driver.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PowerDeviceDriverSettings")]
    public partial class PowerDeviceDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Parity.
        /// </summary>
        private int parity;
        
        /// <summary>
        /// Leaves the port, baud rate and parity at 0.
        /// </summary>
        protected PowerDeviceDriverSettings()
        {
        }
        
        public PowerDeviceDriverSettings(string javaDevice, int portNumber, int baudRate, int parity) : 
                base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.parity = parity;
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
        
        /// <summary>
        /// Parity is kept as a plain int and is not mapped to any enum here.
        /// </summary>
        public int Parity
        {
            get
            {
                return this.parity;
            }
            set
            {
                this.parity = value;
            }
        }
    }
    
    /// <summary>
    /// Configuration of communication with driver for Prim FR fiscal printer.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PrimFRDriverSettings")]
    public partial class PrimFRDriverSettings : DeviceSettings
    {
        /// <summary>
        /// Port number.
        /// </summary>
        private int portNumber;
        
        /// <summary>
        /// Baud Rate.
        /// </summary>
        private int baudRate;
        
        /// <summary>
        /// Leaves the port and baud rate at 0.
        /// </summary>
        protected PrimFRDriverSettings()
        {
        }
        
        public PrimFRDriverSettings(string javaDevice, int portNumber, int baudRate) : 
                base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
        }
        
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            set
            {
                this.portNumber = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
    }
    
    // Built from 008's single-type files (same members or more): this copy stays out of the build.
#if REPEAT_OF_008_SINGLE_TYPE_FILES
    /// <summary>
    /// Settings of internal buffer for printer spooler device.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PrinterBufferSettings")]
    public partial class PrinterBufferSettings
    {
        /// <summary>
        /// Used to decide whether to activate a printer spooler's memory consumption control mechanism.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private bool bufferControlEnabled;
        
        /// <summary>
        /// Device memory oversize limit/threshold in megabytes.
        /// </summary>
        private System.Nullable<int> maxBufferSize;
        
        /// <summary>
        /// Control is off by default, and MaxBufferSize is null until set, so turning control on
        /// without a size leaves no threshold in this object.
        /// </summary>
        public bool BufferControlEnabled
        {
            get
            {
                return this.bufferControlEnabled;
            }
            set
            {
                this.bufferControlEnabled = value;
            }
        }
        
        /// <summary>
        /// In megabytes, not bytes. Null means no limit is stored, and 0 or negative values are not
        /// rejected.
        /// </summary>
        public System.Nullable<int> MaxBufferSize
        {
            get
            {
                return this.maxBufferSize;
            }
            set
            {
                this.maxBufferSize = value;
            }
        }
    }
    
    /// <summary>
    /// Information about a printer installed on the particular JavaPos host.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PrinterInfo")]
    public partial class PrinterInfo
    {
        /// <summary>
        /// Printer name.
        /// </summary>
        private string name;
        
        /// <summary>
        /// Ports in comma-separated string (i.e. "COM2,LPT1").
        /// </summary>
        private string ports;
        
        /// <summary>
        /// Printable width.
        /// </summary>
        private int printableWidth;
        
        /// <summary>
        /// Printable width in mm.
        /// </summary>
        private int printableWidthInMm;
        
        /// <summary>
        /// Printable height.
        /// </summary>
        private int printableHeight;
        
        /// <summary>
        /// Printable height in mm.
        /// </summary>
        private int printableHeightInMm;
        
        /// <summary>
        /// Leaves the name and ports null and all four sizes at 0.
        /// </summary>
        public PrinterInfo()
        {
        }
        
        /// <summary>
        /// Width and height are passed both in their own units and in millimetres. Nothing here
        /// checks that the pairs agree.
        /// </summary>
        public PrinterInfo(string name, string ports, int printableWidth, int printableWidthInMm, int printableHeight, int printableHeightInMm)
        {
            this.name = name;
            this.ports = ports;
            this.printableWidth = printableWidth;
            this.printableWidthInMm = printableWidthInMm;
            this.printableHeight = printableHeight;
            this.printableHeightInMm = printableHeightInMm;
        }
        
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        
        /// <summary>
        /// A single comma-separated string, so "COM2,LPT1" holds two port names and a printer with
        /// one port has no comma. It is stored unparsed.
        /// </summary>
        public string Ports
        {
            get
            {
                return this.ports;
            }
            set
            {
                this.ports = value;
            }
        }
        
        public int PrintableWidth
        {
            get
            {
                return this.printableWidth;
            }
            set
            {
                this.printableWidth = value;
            }
        }
        
        public int PrintableWidthInMm
        {
            get
            {
                return this.printableWidthInMm;
            }
            set
            {
                this.printableWidthInMm = value;
            }
        }
        
        public int PrintableHeight
        {
            get
            {
                return this.printableHeight;
            }
            set
            {
                this.printableHeight = value;
            }
        }
        
        public int PrintableHeightInMm
        {
            get
            {
                return this.printableHeightInMm;
            }
            set
            {
                this.printableHeightInMm = value;
            }
        }
    }
    
    /// <summary>
    /// This object contains the list of printers on the particular JavaPos host.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PrinterList")]
    public partial class PrinterList : AgentOkResult
    {
        /// <summary>
        /// Printers.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField, Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.List<PrinterInfo> printers = new System.Collections.Generic.List<PrinterInfo>();
        
        /// <summary>
        /// The printer list is still created here, because field initializers run in every
        /// constructor.
        /// </summary>
        protected PrinterList()
        {
        }
        
        /// <summary>
        /// Every argument goes to AgentOkResult. The printer list starts empty and is filled in
        /// after construction.
        /// </summary>
        public PrinterList(System.Nullable<System.Guid> agentId, long localTime, string name, System.Nullable<System.Guid> taskId, bool success, string message, bool warnings)
        : 
                base(agentId, localTime, name, taskId, success, message, warnings)
        {
        }
        
        /// <summary>
        /// Get-only over a readonly field: the same list instance lives as long as the object and
        /// is never null. Entries are changed in place, and the same printer may appear twice.
        /// </summary>
        public System.Collections.Generic.List<PrinterInfo> Printers
        {
            get
            {
                return this.printers;
            }
        }
    }
    
    /// <summary>
    /// Contains printer page settings.
    /// When in LMv1 and no settings exist yet, settings are created with default values. 
    ///  In such cases, it is completely ok to restore these settings from front, however. 
    ///  For LMv2 settings are always present.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PrinterPageSettings")]
    public partial class PrinterPageSettings
    {
        /// <summary>
        /// Device width in pixels. null by default.
        /// </summary>
        private System.Nullable<int> printableWidth;
        
        /// <summary>
        /// Device height in pixels. null by default.
        /// </summary>
        private System.Nullable<int> printableHeight;
        
        /// <summary>
        /// Device width in mm. null by default.
        /// </summary>
        private System.Nullable<int> printableWidthInMm;
        
        /// <summary>
        /// Device height in mm. null by default.
        /// </summary>
        private System.Nullable<int> printableHeightInMm;
        
        /// <summary>
        /// Shows whether defined width is adjustable. False by default.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private bool autoWidth;
        
        /// <summary>
        /// Shows whether defined height is adjustable. False by default.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private bool autoHeight;
        
        /// <summary>
        /// Lines per page. Used in Linebuster formatting.
        /// </summary>
        private System.Nullable<int> linesOnPage;
        
        /// <summary>
        /// Top indentation in lines. null by default.
        /// </summary>
        private System.Nullable<int> marginTopInLines;
        
        /// <summary>
        /// Left indentation in pixels. Cut resulting picture from the left. 0 by default.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int marginLeft;
        
        /// <summary>
        /// Right indentation in pixels. Cut resulting picture from the right. 0 by default.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int marginRight;
        
        /// <summary>
        /// Top indentation in pixels. Subtract top indentation * scale from resulting picture. 0 by default.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int marginTop;
        
        /// <summary>
        /// Bottom indentation in pixels. Subtract bottom indentation * scale from resulting picture. 0 by default.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private int marginBottom;
        
        /// <summary>
        /// Used to set printer page's orientation: Portrait or Landscape
        /// </summary>
        private PrintOrientation printOrientation;
        
        /// <summary>
        /// Printer picture DPI scale. 203 by default.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValue]
        private System.Nullable<int> dpi = 203;
        
        /// <summary>
        /// Leaves every nullable size null, the margins 0, the auto flags false, the orientation at
        /// its enum default and Dpi at 203.
        /// </summary>
        public PrinterPageSettings()
        {
        }
        
        /// <summary>
        /// Takes only the line-based values and orientation. Dpi still comes out as 203, because
        /// the field initializer runs before this body. Sizes stay null, margins stay 0 and the
        /// auto flags stay false.
        /// </summary>
        public PrinterPageSettings(System.Nullable<int> linesOnPage, System.Nullable<int> marginTopInLines, PrintOrientation printOrientation)
        {
            this.linesOnPage = linesOnPage;
            this.marginTopInLines = marginTopInLines;
            this.printOrientation = printOrientation;
        }
        
        /// <summary>
        /// Pixel and millimetre sizes are independent fields, and nothing keeps them consistent. As
        /// a guide, 72 mm at 203 dots per inch is 72 × 203 / 25.4 ≈ 575 dots.
        /// </summary>
        public System.Nullable<int> PrintableWidth
        {
            get
            {
                return this.printableWidth;
            }
            set
            {
                this.printableWidth = value;
            }
        }
        
        public System.Nullable<int> PrintableHeight
        {
            get
            {
                return this.printableHeight;
            }
            set
            {
                this.printableHeight = value;
            }
        }
        
        public System.Nullable<int> PrintableWidthInMm
        {
            get
            {
                return this.printableWidthInMm;
            }
            set
            {
                this.printableWidthInMm = value;
            }
        }
        
        public System.Nullable<int> PrintableHeightInMm
        {
            get
            {
                return this.printableHeightInMm;
            }
            set
            {
                this.printableHeightInMm = value;
            }
        }
        
        public bool AutoWidth
        {
            get
            {
                return this.autoWidth;
            }
            set
            {
                this.autoWidth = value;
            }
        }
        
        public bool AutoHeight
        {
            get
            {
                return this.autoHeight;
            }
            set
            {
                this.autoHeight = value;
            }
        }
        
        /// <summary>
        /// Counted in lines, unlike the pixel margins below. Null means not set, and the
        /// constructor may pass null.
        /// </summary>
        public System.Nullable<int> LinesOnPage
        {
            get
            {
                return this.linesOnPage;
            }
            set
            {
                this.linesOnPage = value;
            }
        }
        
        public System.Nullable<int> MarginTopInLines
        {
            get
            {
                return this.marginTopInLines;
            }
            set
            {
                this.marginTopInLines = value;
            }
        }
        
        /// <summary>
        /// Nullable, with a non-null default of 203. Assigning null clears it, and nothing here
        /// puts 203 back.
        /// </summary>
        public System.Nullable<int> Dpi
        {
            get
            {
                return this.dpi;
            }
            set
            {
                this.dpi = value;
            }
        }
        
        /// <summary>
        /// Left and right margins are pixels cut from the picture's sides. For example, a
        /// 576-pixel-wide picture with 8 on each side keeps 576 − 8 − 8 = 560 pixels.
        /// </summary>
        public int MarginLeft
        {
            get
            {
                return this.marginLeft;
            }
            set
            {
                this.marginLeft = value;
            }
        }
        
        public int MarginRight
        {
            get
            {
                return this.marginRight;
            }
            set
            {
                this.marginRight = value;
            }
        }
        
        /// <summary>
        /// Per the field comments, top and bottom are multiplied by the scale before being
        /// subtracted, so 10 at a scale of 2 removes 20 pixels.
        /// </summary>
        public int MarginTop
        {
            get
            {
                return this.marginTop;
            }
            set
            {
                this.marginTop = value;
            }
        }
        
        public int MarginBottom
        {
            get
            {
                return this.marginBottom;
            }
            set
            {
                this.marginBottom = value;
            }
        }
        
        /// <summary>
        /// Has no initializer, so it holds the enum's default value unless set by the constructor
        /// or this property.
        /// </summary>
        public PrintOrientation PrintOrientation
        {
            get
            {
                return this.printOrientation;
            }
            set
            {
                this.printOrientation = value;
            }
        }
    }
    
    /// <summary>
    /// Contains printer raw command settings.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PrinterRawCommandSettings")]
    public partial class PrinterRawCommandSettings
    {
        /// <summary>
        /// Text print hex command.
        /// </summary>
        private string text;
        
        /// <summary>
        /// Barcode print hex command.
        /// </summary>
        private string barcode;
        
        /// <summary>
        /// QR-code print hex command.
        /// </summary>
        private string qrcode;
        
        /// <summary>
        /// Logo print hex command.
        /// </summary>
        private string logo;
        
        /// <summary>
        /// Bell hex command.
        /// </summary>
        private string bell;
        
        /// <summary>
        /// Pulse hex command.
        /// </summary>
        private string pulse;
        
        /// <summary>
        /// All six command strings are null until set. Each is written in hex, two digits per byte,
        /// so an 8-character value stands for 4 bytes. Length and characters are not checked here.
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
        
        public string Barcode
        {
            get
            {
                return this.barcode;
            }
            set
            {
                this.barcode = value;
            }
        }
        
        public string Qrcode
        {
            get
            {
                return this.qrcode;
            }
            set
            {
                this.qrcode = value;
            }
        }
        
        public string Logo
        {
            get
            {
                return this.logo;
            }
            set
            {
                this.logo = value;
            }
        }
        
        public string Bell
        {
            get
            {
                return this.bell;
            }
            set
            {
                this.bell = value;
            }
        }
        
        public string Pulse
        {
            get
            {
                return this.pulse;
            }
            set
            {
                this.pulse = value;
            }
        }
        
        /// <summary>
        /// Mapping of code pages to command sets.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField, Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.List<CodePageCommandMapping> codePageCommandMapping = new System.Collections.Generic.List<CodePageCommandMapping>();
        
        /// <summary>
        /// Get-only over a readonly field, so the list is never null and entries are changed in
        /// place. Two mappings for the same code page are not prevented.
        /// </summary>
        public System.Collections.Generic.List<CodePageCommandMapping> CodePageCommandMapping
        {
            get
            {
                return this.codePageCommandMapping;
            }
        }
    }
    
    /// <summary>
    /// Describe runtime information about the printer.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("PrinterRuntimeInfo")]
    public partial class PrinterRuntimeInfo
    {
        /// <summary>
        /// Serial number.
        /// </summary>
        private string serialNumber;
        
        /// <summary>
        /// Leaves the serial number null. Only derived classes or reflection can reach it.
        /// </summary>
        protected PrinterRuntimeInfo()
        {
        }
        
        public PrinterRuntimeInfo(string serialNumber)
        {
            this.serialNumber = serialNumber;
        }
        
        public string SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
            set
            {
                this.serialNumber = value;
            }
        }
    }
    
    /// <summary>
    /// Query JavaPos Host information.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("QueryInfoTask")]
    public partial class QueryInfoTask : AgentTask
    {
        /// <summary>
        /// The task has no fields of its own, so all of its state lives in AgentTask.
        /// </summary>
        protected QueryInfoTask()
        {
        }
        
        /// <summary>
        /// Every argument is passed to AgentTask unchanged.
        /// </summary>
        public QueryInfoTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId) : 
                base(success, id, deviceId)
        {
        }
    }
#endif
}
