/*
 * Declares a fiscal-register driver with a 44-character line. It prints text, barcodes and QR
 * codes with font sizes, but no logos or images, and does not zero cash on close.
 */
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    [DataClass("PiritDriver")]
    public class PiritDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel => "PiritDriver";

        public override string Name => Resources.PiritDriverName;

        public override string Description => Resources.PiritDriverDescriptionFiscalRegister;

        public int CharCount => 44;

        public override bool CanPrint => true;

        public override bool CanUseFontSizes => true;

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        public override bool ZeroCashOnClose => false;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // Font 0 uses the base width, or CharCount 44 when the base width is null; fonts 1 and
            // 2 both take AgentDriverHelper.GetWideFontWidth of that same number.
            if (baseWidth != null)
            {
                var fontsWidth = baseWidth.Value;
                font0Width = fontsWidth;
                font1Width = AgentDriverHelper.GetWideFontWidth(fontsWidth);
                font2Width = AgentDriverHelper.GetWideFontWidth(fontsWidth);
            }
            else
            {
                font0Width = CharCount;
                font1Width = AgentDriverHelper.GetWideFontWidth(CharCount);
                font2Width = AgentDriverHelper.GetWideFontWidth(CharCount);
            }
        }
    }
}
