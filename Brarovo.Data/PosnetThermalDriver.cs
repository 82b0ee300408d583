/*
 * Declares a cheque printer driver variant that reports a 50-character line but turns off every
 * capability it overrides, including plain printing, font sizes, barcodes, QR codes, logos and
 * images, and leaves print parameter setup to the base class.
 */
using Brarovo.Data.Properties;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PosnetThermalDriver")]
    public class PosnetThermalDriver : ChequePrinterDriver, ICharCount
    {
        public override string Name => Resources.PosnetThermalDriverName;

        #region implementation

        public override string AgentModel => "PosnetThermalDriver";

        public override string Description => Resources.PosnetThermalDriverDescriptionFiscalRegister;

        public int CharCount => 50;

        public override bool CanPrint => false;

        public override bool CanUseFontSizes => false;

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        /// <inheritdoc />
        public override bool ZeroCashOnClose => false;

        #endregion
    }
}
