/*
 * Fiscal-registrar cheque printer driver built on ChequePrinterDriver with a fixed 35-character
 * line. Only plain printing is enabled; barcodes, QR codes, logos and images are all reported
 * unsupported.
 */
using System.Collections.Concurrent;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("DatecsDriver")]
    public class DatecsDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel => @"DatecsDriver";

        public override string Name => Properties.Resources.DatecsDriverName;

        public override string Description => Properties.Resources.DatecsDriverDescriptionFiscalRegistrar;

        /// <summary>
        /// Kept equal to the three font widths set in InitPrintParams, so every font gets the same
        /// 35-character line.
        /// </summary>
        public int CharCount => 35;

        public override bool CanPrint => true;

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            // The base runs first so that the widths assigned below override whatever it set.
            base.InitPrintParams(settings, baseWidth);
            font0Width = 35;
            font1Width = 35;
            font2Width = 35;
        }
    }
}
