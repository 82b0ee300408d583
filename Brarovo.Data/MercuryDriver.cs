/*
 * Declares a cheque printer driver with a 40-character line that prints text only, with barcode,
 * QR code, logo and image output off; derived drivers can replace CharCount because it is virtual.
 */
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    [DataClass("MercuryDriver")]
    public class MercuryDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel => "MercuryDriver";

        public override string Name => Resources.MercuryDriverName;

        public override string Description => Resources.MercuryDriverDescriptionFiscalRegistrar;

        /// <summary>
        /// Virtual, unlike the other drivers here; MstarTKDriver overrides it with the same 40.
        /// </summary>
        public virtual int CharCount => 40;

        public override bool CanPrint => true;

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // Assigned after the base call, so all three fonts end up 40 columns wide regardless
            // of baseWidth.
            font0Width = 40;
            font1Width = 40;
            font2Width = 40;
        }
    }
}
