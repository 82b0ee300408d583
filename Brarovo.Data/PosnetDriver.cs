/*
 * Describes a cheque printer driver that reports a 50-character line and support for font sizes,
 * barcodes, QR codes and logos, but not images, and sets its per-font line widths after the base
 * initialization.
 */
using Brarovo.Data.Properties;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PosnetDriver")]
    public class PosnetDriver : ChequePrinterDriver, ICharCount
    {
        public override string Name => Resources.PosnetDriverName;

        #region implementation

        public override string AgentModel => "PosnetDriver";

        public override string Description => Resources.PosnetDriverDescriptionFiscalRegister;

        public int CharCount => 50;

        public override bool CanPrint => true;

        public override bool CanUseFontSizes => true;

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => true;

        public override bool CanPrintImage => false;

        /// <inheritdoc />
        public override bool ZeroCashOnClose => false;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // With a base width, font 0 takes it whole and fonts 1 and 2 take half, rounded down
            // by integer division: 48 gives 48, 24, 24, and 49 gives 49, 24, 24. Without one, the
            // fixed 42/21/21 split is used.
            if (baseWidth.HasValue)
            {
                var charCount = baseWidth.Value;
                font0Width = charCount;
                font1Width = charCount / 2;
                font2Width = charCount / 2;
                return;
            }

            font0Width = 42;
            font1Width = 21;
            font2Width = 21;
        }

        #endregion
    }
}
