/*
 * Declares a cheque printer driver with a fixed 43-character line. It allows plain printing only,
 * with barcode, QR code, logo and image output all off, and sets all three font widths to 43 after
 * the base setup.
 */
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    [DataClass("Maria301Driver")]
    public class Maria301Driver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel => "Maria301Driver";

        public override string Name => Resources.Maria301DriverName;

        public override string Description => Resources.Maria301DriverDescriptionFiscalRegistrar;

        public int CharCount => 43;

        public override bool CanPrint => true;

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // These follow the base call, so 43 is what stays in all three font-width fields;
            // baseWidth is passed to the base but not used here.
            font0Width = 43;
            font1Width = 43;
            font2Width = 43;
        }
    }
}
