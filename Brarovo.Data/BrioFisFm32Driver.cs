/*
 * Describes an obsolete fiscal-register cheque printer driver with a 42-character line. It turns
 * on printing, font sizes, bill tasks, barcodes and QR codes, and turns off logos, images and
 * zeroing cash on close. InitPrintParams first runs the base initialisation and then sets the
 * three font widths, either from a given base width or from fixed defaults.
 */
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;

namespace Brarovo.Data
{
    /// <remarks>
    /// Перед манипуляциями с этим классом (в том числе с Description), следует проконсультироваться с
    /// Экспертом МодульКасса
    /// </remarks>
    [DataClass("BrioFisFm32Driver")]
    public class BrioFisFm32Driver : ChequePrinterDriver, ICharCount
    {
        public override string Name
        {
            get { return Properties.Resources.BrioFisFm32DriverName; }
        }

        public override string AgentModel
        {
            get { return "BrioFisFm32Driver"; }
        }

        public override string Description
        {
            get { return Properties.Resources.BrioFisFm32DriverDescriptionFiscalRegister; }
        }

        public override bool IsObsolete
        {
            get { return true; }
        }

        public int CharCount
        {
            // Character width of a line in the normal font; it matches the default font0Width set
            // in InitPrintParams.
            get { return 42; }
        }

        public override bool CanPrint
        {
            get { return true; }
        }

        public override bool CanUseFontSizes
        {
            get { return true; }
        }

        public override bool IsBillTaskSupported
        {
            get { return true; }
        }

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => false;
        public override bool CanPrintImage => false;

        public override bool ZeroCashOnClose => false;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            // The base call runs first, so the widths assigned below replace anything it sets.
            base.InitPrintParams(settings, baseWidth);
            if (baseWidth.HasValue)
            {
                // With a base width, font0 uses it unchanged and fonts 1 and 2 both use the wide
                // width computed by AgentDriverHelper.GetWideFontWidth.
                var baseFont = baseWidth.Value;
                this.font0Width = baseFont;
                this.font1Width = AgentDriverHelper.GetWideFontWidth(baseFont);
                this.font2Width = AgentDriverHelper.GetWideFontWidth(baseFont);
            }
            else
            {
                // Without a base width, font0 gets 42 characters and both wide fonts get half of
                // that, 21.
                this.font0Width = 42;
                this.font1Width = 21;
                this.font2Width = 21;
            }
        }
    }
}
