/*
 * Matches PiritDriver member for member except for its AgentModel, name and description. It has a
 * 44-character line and prints text, barcodes and QR codes with font sizes, but no logos or
 * images, and does not zero cash on close.
 */
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    [DataClass("PiritFnDriver")]
    public class PiritFnDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel => "PiritFnDriver";

        public override string Name => Resources.PiritFnDriverName;

        public override string Description => Resources.PiritFnDriverDescriptionFiscalRegister;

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

            // With baseWidth 48, for example, font 0 is 48 and fonts 1 and 2 are
            // GetWideFontWidth(48); with null the same is done starting from CharCount 44.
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
