/*
 * Fiscal-registrar cheque printer driver whose line width for all three fonts comes from baseWidth
 * when it is given, and otherwise defaults to 50. It enables printing, font sizes and
 * ZeroCashOnClose, and reports barcodes, QR codes, logos and images as unsupported.
 */
using System.Collections.Concurrent;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EmpirijaDriver")]
    public class EmpirijaDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel => @"EmpirijaDriver";

        public override string Name => Properties.Resources.EmpirijaDriverName;

        public override string Description => Properties.Resources.EmpirijaDriverDescriptionFiscalRegistrar;

        /// <summary>
        /// Stays 50 even when InitPrintParams applies a different baseWidth.
        /// </summary>
        public int CharCount => 50;

        public override bool CanPrint => true;

        public override bool CanUseFontSizes => true;

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        public override bool ZeroCashOnClose => true;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            // For example, a baseWidth of 40 sets all three widths to 40, while null keeps the
            // default of 50 that matches CharCount. Either way, every font gets the same width.
            if (baseWidth != null)
            {
                int width = baseWidth.Value;
                font0Width = width;
                font1Width = width;
                font2Width = width;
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
