/*
 * Declares an OPOS cash-register driver that prints text, barcodes and QR codes with selectable
 * font sizes, but no logos or images, and does not zero cash on close. Its font widths follow the
 * supplied base width or fall back to 50.
 */
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Printing;
using Brarovo.Framework.Printing.Conversion;
using Brarovo.Data.Services;
using Brarovo.Framework.Common.Print.VirtualTape;

namespace Brarovo.Data
{
    [DataClass("OPOSRegisterDriver")]
    public class OPOSRegisterDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel => "OPOSRegisterDriver";

        public override string Name => Resources.OPOSRegisterDriverName;

        public override string Description => Resources.OPOSRegisterDriverDescriptionFiscalRegistrar;

        public int CharCount => 50;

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

            // With a base width, all three fonts take it unchanged, e.g. baseWidth 42 gives 42,
            // 42, 42. With null they all become 50, the same as CharCount.
            if (baseWidth != null)
            {
                var fontsWidth = baseWidth.Value;
                font0Width = fontsWidth;
                font1Width = fontsWidth;
                font2Width = fontsWidth;
            }
            else
            {
                font0Width = 50;
                font1Width = 50;
                font2Width = 50;
            }
        }
    }
}
