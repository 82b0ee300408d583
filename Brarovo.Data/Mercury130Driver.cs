/*
 * Declares a cheque printer driver whose reported character count is 30 while its three font
 * widths are set to 40. Printing is reported as unavailable, and barcode, QR code, logo and image
 * output are all off.
 */
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    [DataClass("Mercury130Driver")]
    public class Mercury130Driver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel => "Mercury130Driver";

        public override string Name => Resources.Mercury130DriverName;

        public override string Description => Resources.Mercury130DriverDescriptionFiscalRegistrar;

        public int CharCount => 30;

        public override bool CanPrint => false;

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // Assigned after the base call, so 40 overwrites whatever the base put in the
            // font-width fields, independent of baseWidth and of the CharCount of 30.
            font0Width = 40;
            font1Width = 40;
            font2Width = 40;
        }
    }
}
