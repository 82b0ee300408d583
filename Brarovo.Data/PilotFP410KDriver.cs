/*
 * Declares a cheque printer driver with a 48-character line that prints text only; barcode, QR
 * code, logo and image output are off.
 */
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    [DataClass("PilotFP410KDriver")]
    public class PilotFP410KDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel => "PilotFP410KDriver";

        public override string Name => Resources.PilotFP410KDriverName;

        public override string Description => Resources.PilotFP410KDriverDescriptionFiscalRegistrar;

        public int CharCount => 48;

        public override bool CanPrint => true;

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // All three widths derive from CharCount: fonts 1 and 2 copy font 0, so changing
            // CharCount changes all of them. baseWidth plays no part after the base call.
            font0Width = CharCount;
            font1Width = font0Width;
            font2Width = font0Width;
        }
    }
}
