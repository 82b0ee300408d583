/*
 * Describes a cheque printer driver marked obsolete that can print text on a 42-character line but
 * reports no support for barcodes, QR codes, logos or images.
 */
using Brarovo.Data.Properties;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PrimFRDriver")]
    public class PrimFRDriver : ChequePrinterDriver, ICharCount
    {
        #region implementation

        public override string AgentModel => "PrimFRDriver";

        public override string Name => Resources.PrimFRDriverName;

        public override string Description => Resources.PrimFRDriverDescriptionFiscalRegistrar;

        public override bool IsObsolete => true;

        public int CharCount => 42;

        public override bool CanPrint => true;

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        /// <summary>
        /// The base setup runs first, and then all three font widths are forced to 42, whatever
        /// base width was passed and whatever the base computed.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            font0Width = 42;
            font1Width = 42;
            font2Width = 42;
        }

        #endregion
    }
}
