/*
 * Configures a driver by how it reaches the device: port type, number, baud rate, flow control,
 * address or printer name. It also holds send delays, font, spooler and logging options, and three
 * nested settings objects for page, buffer and raw commands. The public constructor sets only the
 * connection and delay values; font, spooler and logging fields take their defaults from
 * initializers, and the nested objects stay null until assigned. Three static factories build
 * preset instances that differ only in port type. Store, Load and CreateConfigPage dispatch by
 * overload on this, as the other DeviceSettings classes do.
 */
using System;

using Brarovo.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Port writer driver settings. Do not remove parameterless constructor - unused at the first glance, required for RPC.
    /// </summary>
    [DataClass(Constants.PortWriterDriverSettingsClassName)]
    public class PortWriterDriverSettings : DeviceSettings
    {
        #region constructors

        /// <summary>
        /// Has no base(...) clause, so the DeviceSettings parameterless constructor runs. Field
        /// initializers still apply, so such an object has FontSize 12, SpoolerPingInterval 10 and
        /// SpoolerTaskExpiryDuration 600.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        // ReSharper disable once RedundantDefaultConstructor
        public PortWriterDriverSettings()
        {
        }

        /// <summary>
        /// Takes nine positional arguments, several of the same type. portType, addr and
        /// printerName are strings, and portNumber, baudRate, waitPriorSend and waitWhileSend are
        /// ints, so a swap compiles without error. Values are stored without checks.
        /// </summary>
        public PortWriterDriverSettings(string javaDevice, string portType, int portNumber, int baudRate, SerialPortFlowControl flowControl, string addr, string printerName, int waitPriorSend, int waitWhileSend)
            :base(javaDevice) 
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

        #endregion

        #region Properties

        [Field(Constants.PortTypeFieldName)]                        
        public string PortType
        {
            get { return portType;}
            set { portType = value;}
        }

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

        /// <summary>
        /// Takes a SerialPortFlowControl value; all three factories below pass
        /// SerialPortFlowControl.NONE.
        /// </summary>
        [Field(Constants.FlowControlFieldName)]                     
        public SerialPortFlowControl FlowControl
        {
            get { return flowControl; }
            set { flowControl = value; }
        }

        [Field(Constants.AddrFieldName)]           
        public string Addr
        {
            get { return addr; }
            set { addr = value; }
        }

        [Field(Constants.PrinterNameFieldName)]                       
        public string PrinterName
        {
            get { return printerName; }
            set { printerName = value; }
        }

        /// <summary>
        /// Tagged with the constant WaitBeforeSend, whose value is "WaitPriorSend". The attribute
        /// name therefore matches the property even though the constant's own name does not.
        /// </summary>
        [Field(Constants.WaitBeforeSend)]                        
        public int WaitPriorSend
        {
            get { return waitPriorSend; }
            set { waitPriorSend = value; }
        }

        [Field(Constants.WaitWhileSend)]                        
        public int WaitWhileSend
        {
            get { return waitWhileSend; }
            set { waitWhileSend = value; }
        }

        [Field(Constants.FontFamilyFieldName), HasDefaultValue]
        public string FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }

        [Field(Constants.FontSizeFieldName), HasDefaultValue]
        public int FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        [Field(Constants.FontBoldFieldName), HasDefaultValue]
        public bool FontBold
        {
            get { return fontBold; }
            set { fontBold = value; }
        }

        /// <summary>
        /// Starts false. SpoolerPingInterval and SpoolerTaskExpiryDuration start at 10 and 600
        /// regardless of this flag.
        /// </summary>
        [Field(Constants.SpoolerEnabled), HasDefaultValue]
        public bool SpoolerEnabled
        {
            get { return spoolerEnabled; }
            set { spoolerEnabled = value; }
        }

        /// <summary>
        /// The constant is named PrintSpoolerPingInterval, but its value is "SpoolerPingInterval";
        /// the same pattern holds for SpoolerTaskExpiryDuration below.
        /// </summary>
        [Field(Constants.PrintSpoolerPingInterval), HasDefaultValue]
        public int SpoolerPingInterval
        {
            get { return spoolerPingInterval; }
            set { spoolerPingInterval = value; }
        }

        [Field(Constants.PrintSpoolerTaskExpiryDuration), HasDefaultValue]
        public int SpoolerTaskExpiryDuration
        {
            get { return spoolerTaskExpiryDuration; }
            set { spoolerTaskExpiryDuration = value; }
        }

        [Field(Constants.EnableVerbosePrintingLog), HasDefaultValue]
        public bool EnableVerbosePrintingLog
        {
            get { return enableVerbosePrintingLog; }
            set { enableVerbosePrintingLog = value; }
        }

        /// <summary>
        /// Unlike the scalar fields, the three nested settings objects have no HasDefaultValue tag
        /// and no initializer. They are therefore null on every new instance until a setter runs.
        /// </summary>
        [Field(Constants.PageSettings)]
        public PrinterPageSettings PageSettings
        {
            get { return pageSettings; }
            set { pageSettings = value; }
        }

        [Field(Constants.PrinterBufferSettings)]
        public PrinterBufferSettings PrinterBufferSettings
        {
            get { return printerBufferSettings; }
            set { printerBufferSettings = value; }
        }

        [Field(Constants.RawCommandSettings)]
        public PrinterRawCommandSettings RawCommandSettings
        {
            get { return rawCommandSettings; }
            set { rawCommandSettings = value; }
        }

        #endregion

        #region abstract visitor methods

        /// <summary>
        /// Binds to the visitor overload for PortWriterDriverSettings because this has that static
        /// type; Load mirrors it.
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

        public override void FillPreviousSettings(Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            throw new NotImplementedException(); //this part is not implemented
        }

        #endregion

        #region config page methods

        /// <summary>
        /// Hands this object and the previous settings to the creator's overload for this type and
        /// returns its IValidator.
        /// </summary>
        public override Framework.Common.IValidator CreateConfigPage(Configuration.IConfigPageCreator configPageCreator, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }

        #endregion

        #region Constants

        /// <summary>
        /// The field initializers below use these values, so changing one changes the starting
        /// value of every new instance, including those from the parameterless constructor.
        /// </summary>
        private const int DefaultFontSize = 12;
        private const int DefaultPrintSpoolerPingInterval = 10;
        private const int DefaultPrintSpoolerTaskExpiryDuration = 600;

        /// <summary>
        /// Each string is the name given to the DataClass attribute or a Field attribute; the
        /// attributes see these strings, not the C# member names.
        /// </summary>
        private static class Constants
        {
            public const string PortWriterDriverSettingsClassName = "PortWriterDriverSettings";

            public const string PortTypeFieldName = "PortType";
            public const string PortNumberFieldName = "PortNumber";
            public const string BaudRateFieldName = "BaudRate";
            public const string FlowControlFieldName = "FlowControl";
            public const string AddrFieldName = "Addr";
            public const string PrinterNameFieldName = "PrinterName";
            public const string WaitBeforeSend = "WaitPriorSend";
            public const string WaitWhileSend = "WaitWhileSend";
            public const string FontFamilyFieldName = "FontFamily";
            public const string FontSizeFieldName = "FontSize";
            public const string FontBoldFieldName = "FontBold";
            public const string SpoolerEnabled = "SpoolerEnabled";
            public const string PrintSpoolerPingInterval = "SpoolerPingInterval";
            public const string PrintSpoolerTaskExpiryDuration = "SpoolerTaskExpiryDuration";
            public const string EnableVerbosePrintingLog = "EnableVerbosePrintingLog";
            public const string PageSettings = "PageSettings";
            public const string PrinterBufferSettings = "PrinterBufferSettings";
            public const string RawCommandSettings = "RawCommandSettings";
        }

        #endregion

        #region fields

        private string portType;
        private int portNumber;
        private int baudRate;
        private SerialPortFlowControl flowControl;
        private string addr;
        private string printerName;
        private int waitPriorSend;
        private int waitWhileSend;
        /// <summary>
        /// fontFamily starts as "" and the three bool options start false. These and the int
        /// defaults come from initializers that run before any constructor body.
        /// </summary>
        [HasDefaultValue]
        private string fontFamily = "";
        [HasDefaultValue]
        private int fontSize = DefaultFontSize;
        [HasDefaultValue]
        private bool fontBold = false;
        [HasDefaultValue]
        private bool spoolerEnabled = false;
        [HasDefaultValue]
        private int spoolerPingInterval = DefaultPrintSpoolerPingInterval;
        [HasDefaultValue]
        private int spoolerTaskExpiryDuration = DefaultPrintSpoolerTaskExpiryDuration;
        [HasDefaultValue]
        private bool enableVerbosePrintingLog = false;
        private PrinterPageSettings pageSettings;
        private PrinterBufferSettings printerBufferSettings;
        private PrinterRawCommandSettings rawCommandSettings;
        #endregion

        #region Static methods

        /// <summary>
        /// Builds a printer-device instance with port type "COM", port 1, baud rate 115200, no flow
        /// control, empty address and printer name, and both waits 0. Each call returns a new
        /// object typed as DeviceSettings.
        /// </summary>
        public static DeviceSettings CreateDefaultSettings()
        {
            return new PortWriterDriverSettings(DeviceType.PRINTER_DEVICE.DeviceTypeName, "COM", 1, 115200, SerialPortFlowControl.NONE, "", "", 0,0);
        }

        /// <summary>
        /// Passes exactly the same arguments as CreateDefaultSettings, so both presets produce
        /// equal field values.
        /// </summary>
        public static DeviceSettings CreateShtrih700Settings()
        {
            return new PortWriterDriverSettings(DeviceType.PRINTER_DEVICE.DeviceTypeName, "COM", 1, 115200, SerialPortFlowControl.NONE, "", "", 0,0);
        }

        /// <summary>
        /// Differs from the other two presets only in port type, "WIN" instead of "COM"; port 1 and
        /// baud rate 115200 are still set.
        /// </summary>
        public static DeviceSettings CreateWindowsSettings()
        {
            return new PortWriterDriverSettings(DeviceType.PRINTER_DEVICE.DeviceTypeName, "WIN", 1, 115200, SerialPortFlowControl.NONE, "", "", 0,0);
        }

        #endregion
    }
}
