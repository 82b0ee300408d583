/*
 * A cheque printer driver with fixed capabilities, which prints 30 characters per line in every
 * font and supports no barcodes, QR codes, logos or images.
 */
using Brarovo.Data.Properties;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass ( "UnisystemDriver" )]
    public class UnisystemDriver :
        ChequePrinterDriver, ICharCount
    {
        public override string Name => Resources. UnisystemDriverNameMIHI;

        public override string AgentModel => "UnisystemDriver";

        public override string Description => Resources. UnisystemDriverDescriptionFiscalRegistrarMIHI;

        public int CharCount => 30;

        public override bool CanPrint
            => true;

        public override bool CanPrintBarcode    => false;

        public override bool CanPrintQrCode     => false;

        public override bool CanPrintLogo       => false;

        public override bool CanPrintImage      => false;

        public override bool ZeroCashOnClose    => false;

        public override void InitPrintParams ( DeviceSettings settings, int? baseWidth )
        {
            base. InitPrintParams ( settings, baseWidth );

            // Overwrites any line widths set by the base call, so all three fonts use CharCount of
            // 30 regardless of settings.
            font0Width = CharCount;
            font1Width = CharCount;
            font2Width = CharCount;
        }
    }
}
