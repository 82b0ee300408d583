/*
 * Describes a front-type cash register driver that cannot print on its own. It keeps a printer
 * device reference and three emulation flags for day shift, fiscal reports and fiscal cheques,
 * each exposed as a read-write property as part of IVirtualCashRegisterDriver. It reports a
 * 48-character line, supports barcodes and QR codes, does not support logos or images, and asks
 * for cash to be zeroed when the shift closes.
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
    [DataClass("CashServerDriver")]
    public class CashServerDriver : ChequePrinterDriver, ICharCount, IVirtualCashRegisterDriver
    {
        /// <summary>
        /// Stays null after the protected parameterless constructor until the PrinterDevice setter
        /// assigns it.
        /// </summary>
        private IPrinterDevice printerDevice;

        /// <summary>
        /// Each of the three emulation flags is marked HasDefaultValue and starts as false, since a
        /// bool field defaults to false.
        /// </summary>
        [HasDefaultValue] private bool emulateDayShift;
        [HasDefaultValue] private bool emulateFiscalReports;
        [HasDefaultValue] private bool emulateFiscalCheques;

        /// <summary>
        /// Leaves printerDevice null and every emulation flag false.
        /// </summary>
        protected CashServerDriver() { }

        public CashServerDriver(IPrinterDevice printerDevice)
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

        public override string AgentModel
        {
            get { return "CashServerDriver"; }
        }

        public override string Name
        {
            get { return Properties.Resources.CashServerDriverName; }
        }

        public override string Description
        {
            // Returns the same resource string as Name.
            get { return Properties.Resources.CashServerDriverName; }
        }

        public override AgentDriverType DriverType => AgentDriverType.Front;

        public int CharCount
        {
            get { return 48; } //Зависит от конкретной модели
        }

        public override bool CanPrint
        {
            // Stays false even though the barcode and QR flags below are true.
            get { return false; }
        }

        public override bool CanPrintBarcode => true;
        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => false;
        public override bool CanPrintImage => false;

        public override bool ZeroCashOnClose
        {
            // Replaces the base default of false.
            get { return true; }
        }
    }
}
