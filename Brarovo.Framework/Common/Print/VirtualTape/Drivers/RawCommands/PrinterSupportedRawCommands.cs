using System.Collections.Generic;

namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands
{
    /// <summary>
    /// The raw commands a printer model takes for each setting of <see cref="IPrinterRawCommandSettings"/>,
    /// offered in its settings; null where the model offers none.
    /// </summary>
    public sealed class PrinterSupportedRawCommands
    {
        public PrinterSupportedRawCommands(
            IReadOnlyList<PrinterRawCommandOption> text,
            IReadOnlyList<PrinterRawCommandOption> barcode,
            IReadOnlyList<PrinterRawCommandOption> qrcode,
            IReadOnlyList<PrinterRawCommandOption> logo,
            IReadOnlyList<PrinterRawCommandOption> bell,
            IReadOnlyList<PrinterRawCommandOption> pulse)
        {
            Text = text;
            Barcode = barcode;
            QrCode = qrcode;
            Logo = logo;
            Bell = bell;
            Pulse = pulse;
        }

        public IReadOnlyList<PrinterRawCommandOption> Text { get; }

        public IReadOnlyList<PrinterRawCommandOption> Barcode { get; }

        public IReadOnlyList<PrinterRawCommandOption> QrCode { get; }

        public IReadOnlyList<PrinterRawCommandOption> Logo { get; }

        public IReadOnlyList<PrinterRawCommandOption> Bell { get; }

        public IReadOnlyList<PrinterRawCommandOption> Pulse { get; }
    }
}
