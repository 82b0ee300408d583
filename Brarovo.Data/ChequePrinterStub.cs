/*
 * Non-fiscal stub cash register that prints nothing. Like CashServerDriver, it keeps a printer
 * device reference and three emulation flags, and it adds an isVirtual flag. isVirtual sets both
 * the reported driver type, Virtual or Front, and the description resource, and Name returns
 * Description. UpdateType sets isVirtual from an AgentDriverType, and the IsVirtual property sets
 * it directly.
 */
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.GlobalVariables;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;

namespace Brarovo.Data
{
    [DataClass("ChequePrinterStub")]
    public class ChequePrinterStub : ChequePrinterDriver, IVirtualCashRegisterDriver
    {
        private IPrinterDevice printerDevice;

        [HasDefaultValue] private bool emulateDayShift;
        [HasDefaultValue] private bool emulateFiscalReports;
        [HasDefaultValue] private bool emulateFiscalCheques;
        /// <summary>
        /// Starts false, which gives the Front type and the non-external description.
        /// </summary>
        [HasDefaultValue] private bool isVirtual;

        /// <summary>
        /// Leaves printerDevice null and all four flags false.
        /// </summary>
        protected ChequePrinterStub() { }

        public ChequePrinterStub(IPrinterDevice printerDevice)
        {
            this.printerDevice = printerDevice;
        }

        public IPrinterDevice PrinterDevice
        {
            get { return printerDevice; }
            set { printerDevice = value; }
        }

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

        public bool IsVirtual
        {
            get { return isVirtual; }
            set { isVirtual = value; }
        }

        public override string Name
        {
            // Follows Description, so the name changes whenever isVirtual changes.
            get { return Description; }
        }

        public override string AgentModel
        {
            get { return "ChequePrinterStub"; }
        }

        public override string Description
        {
            // True selects the external virtual cash text; false selects the ordinary virtual cash
            // text.
            get { return isVirtual ? Properties.Resources.ChequePrinterStubExternalVirtualCashNonFiscal : Properties.Resources.ChequePrinterStubVirtualCashNonFiscal; }
        }

        public override AgentDriverType DriverType => isVirtual ? AgentDriverType.Virtual : AgentDriverType.Front;

        public override bool CanPrint
        {
            get { return false; }
        }

        public override bool CanPrintBarcode => false;
        public override bool CanPrintQrCode => false;
        public override bool CanPrintLogo => false;
        public override bool CanPrintImage => false;

        public void UpdateType(AgentDriverType type)
        {
            // Only Virtual sets the flag, and any other type, such as Front, clears it. The type
            // itself is not stored, so DriverType afterwards reports only Virtual or Front.
            isVirtual = type == AgentDriverType.Virtual;
        }
    }
}
