/*
 * Holds a fixed snapshot of a cheque-printer driver's identity and print capabilities, copied from
 * either a CashServerDriver or a ChequePrinterStub, together with the printing device it serves.
 * Each copying constructor fills the fields once, so the overridden read-only properties return
 * the copied values without going back to the source driver. Afterwards only the printing device
 * and the three emulation flags can change, through their setters. The To... methods turn the
 * snapshot into a new driver of either kind, built from the device's own conversion plus the
 * current emulation flags.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using IPrintingDevice = Brarovo.CashServer.Services.Data.IPrintingDevice;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public sealed class CashServerDriverSub : ChequePrinterDriver, ICashServerDriverSub
    {
        /// <summary>
        /// True only when built from a CashServerDriver; false when built from a ChequePrinterStub
        /// or the parameterless constructor. It has no setter, so it does not change after
        /// construction.
        /// </summary>
        private bool isCashServer;
        private readonly string name, agentModel;
        private readonly string description;
        private readonly AgentDriverType driverType;
        private readonly bool isObsolete;
        private IPrintingDevice printingDevice;
        private readonly bool canPrint;
        private readonly bool canPrintBarcode;
        private readonly bool canPrintQrCode;
        private readonly bool canPrintLogo;
        private readonly bool canPrintImage;
        private readonly int? effectiveWidthInDots;
        private readonly int? effectiveHeightInDots;
        private readonly int? effectiveMarginTopInDots;
        private readonly int? effectiveDpi;
        private readonly bool zeroCashOnClose;
        private bool emulateDayShift;
        private bool emulateFiscalReports;
        private bool emulateFiscalCheques;
        
        /// <summary>
        /// Leaves every field at its default: null strings and device, false flags and null
        /// dimensions.
        /// </summary>
        public CashServerDriverSub()
        { }
        public CashServerDriverSub(CashServerDriver driver, IPrintingDevice printingDevice)
        {
            isCashServer = true;
            name = driver.Name;
            description = driver.Description;
            driverType = driver.DriverType;
            isObsolete = driver.IsObsolete;
            agentModel = driver.AgentModel;
            // The three font widths are fields of the base class, set here rather than through an
            // override in this class.
            font0Width = driver.Font0Width;
            font1Width = driver.Font1Width;
            font2Width = driver.Font2Width;
            canPrint = driver.CanPrint;
            canPrintBarcode = driver.CanPrintBarcode;
            canPrintQrCode = driver.CanPrintQrCode;
            canPrintLogo = driver.CanPrintLogo;
            canPrintImage = driver.CanPrintImage;
            effectiveWidthInDots = driver.EffectiveWidthInDots;
            effectiveHeightInDots = driver.EffectiveHeightInDots;
            effectiveMarginTopInDots = driver.EffectiveMarginTopInDots;
            effectiveDpi = driver.EffectiveDpi;
            zeroCashOnClose = driver.ZeroCashOnClose;
            emulateDayShift = driver.EmulateDayShift;
            emulateFiscalCheques = driver.EmulateFiscalCheques;
            emulateFiscalReports = driver.EmulateFiscalReports;
            // The device is stored as given; a null device is accepted and makes both To...
            // methods pass null to the new driver.
            this.printingDevice = printingDevice;
        }
        /// <summary>
        /// Same copy as the CashServerDriver constructor, field for field; only isCashServer
        /// differs. A change to one list of fields needs the same change in the other.
        /// </summary>
        public CashServerDriverSub(ChequePrinterStub driver, IPrintingDevice printingDevice)
        {
            isCashServer = false;
            name = driver.Name;
            description = driver.Description;
            driverType = driver.DriverType;
            isObsolete = driver.IsObsolete;
            agentModel = driver.AgentModel;
            font0Width = driver.Font0Width;
            font1Width = driver.Font1Width;
            font2Width = driver.Font2Width;
            canPrint = driver.CanPrint;
            canPrintBarcode = driver.CanPrintBarcode;
            canPrintQrCode = driver.CanPrintQrCode;
            canPrintLogo = driver.CanPrintLogo;
            canPrintImage = driver.CanPrintImage;
            effectiveWidthInDots = driver.EffectiveWidthInDots;
            effectiveHeightInDots = driver.EffectiveHeightInDots;
            effectiveMarginTopInDots = driver.EffectiveMarginTopInDots;
            effectiveDpi = driver.EffectiveDpi;
            zeroCashOnClose = driver.ZeroCashOnClose;
            emulateDayShift = driver.EmulateDayShift;
            emulateFiscalCheques = driver.EmulateFiscalCheques;
            emulateFiscalReports = driver.EmulateFiscalReports;
            this.printingDevice = printingDevice;
        }

        public ChequePrinterStub ToChequePrinterStub()
        {
            // The stub is built from the device's ConvertTo result, or from null when no device is
            // set. Of the snapshot values, only the three emulation flags are carried over, and
            // their current values are used, which may differ from those copied at construction.
            return new ChequePrinterStub(PrintingDevice?.ConvertTo()) {EmulateDayShift = EmulateDayShift, EmulateFiscalCheques = EmulateFiscalCheques, EmulateFiscalReports = EmulateFiscalReports};
        }

        public CashServerDriver ToCashServerDriver()
        {
            // Mirrors ToChequePrinterStub but produces a CashServerDriver; IsCashServer tells
            // which kind the snapshot came from.
            CashServerDriver driver = new CashServerDriver(PrintingDevice?.ConvertTo()) { EmulateDayShift = EmulateDayShift, EmulateFiscalCheques = EmulateFiscalCheques, EmulateFiscalReports = EmulateFiscalReports };
            return driver;
        }

        #region ICashServerDriverSub Members

        public bool IsCashServer
        {
            get { return isCashServer; }
        }

        public override string Name
        {
            get { return name; }
        }

        public override string AgentModel
        {
            get { return agentModel; }
        }

        public override string Description
        {
            get { return description; }
        }

        public override AgentDriverType DriverType
        {
            get { return driverType; }
        }

        public override bool IsObsolete
        {
            get { return isObsolete; }
        }

        public IPrintingDevice PrintingDevice
        {
            get { return printingDevice; }
            set { printingDevice = value; }
        }

        public override bool CanPrint
        {
            get { return canPrint; }
        }

        public override bool CanPrintBarcode
        {
            get { return canPrintBarcode; }
        }
        
        public override bool CanPrintQrCode
        {
            get { return canPrintQrCode; }
        }

        public override bool CanPrintLogo
        {
            get { return canPrintLogo; }
        }

        public override bool CanPrintImage
        {
            get { return canPrintImage; }
        }

        public override int? EffectiveWidthInDots
        {
            get { return effectiveWidthInDots; }
        }

        public override int? EffectiveHeightInDots
        {
            get { return effectiveHeightInDots; }
        }

        public override int? EffectiveMarginTopInDots
        {
            get { return effectiveMarginTopInDots; }
        }

        public override int? EffectiveDpi
        {
            get { return effectiveDpi; }
        }

        public override bool ZeroCashOnClose
        {
            get { return zeroCashOnClose; }
        }

        /// <summary>
        /// Does nothing here; the capability values are fixed by the constructor, so the settings
        /// and base width passed in have no effect on this object.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {

        }

        /// <summary>
        /// Unlike the copied capabilities, the three emulation flags are writable, and the To...
        /// methods read them at call time.
        /// </summary>
        public bool EmulateDayShift
        {
            get { return emulateDayShift; }
            set { emulateDayShift = value; }
        }

        public bool EmulateFiscalReports
        {
            get { return emulateFiscalReports; }
            set { emulateFiscalReports = value; }
        }

        public bool EmulateFiscalCheques
        {
            get { return emulateFiscalCheques; }
            set { emulateFiscalCheques = value; }
        }

        #endregion
    }
}
