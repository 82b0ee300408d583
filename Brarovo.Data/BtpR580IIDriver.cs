/*
 * Legacy driver that reuses the EpsonT88Driver command path and is marked obsolete in favour of
 * CheckwayDriver. Its only change in behaviour is QR code output. That output is passed to
 * CheckwayDriver's static Print3000 routine, so both drivers emit the same bytes.
 */
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    /// <remarks>
    /// Перед манипуляциями с этим классом (в том числе с Description), следует проконсультироваться с
    /// Экспертом МодульКасса
    /// </remarks>
    [DataClass("BtpR580IIDriver")]
    [Obsolete("Use CheckwayDriver instead")]
    public class BtpR580IIDriver : EpsonT88Driver
    {
        public override string Name
        {
            get { return "BTP-R580II"; }
        }

        public override string Description
        {
            get { return Properties.Resources.BtpR580IIDriverDescription; }
        }

        public override bool IsObsolete
        {
            get { return true; }
        }

        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
        {
            // This static call does not involve any CheckwayDriver instance or its ProductId.
            return CheckwayDriver.ProcessQrCodePrint3000(context, qrCodeElement, calculateOnly);
        }
    }
}
