namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>All a printer is set up with: its page, its raw commands and its buffer.</summary>
    public sealed class PrinterSettings
    {
        public PrinterSettings(IPrinterPageSettings pageSettings, IPrinterRawCommandSettings rawCommandSettings, IPrinterBufferSettings printerBufferSettings)
        {
            PageSettings = pageSettings;
            RawCommandSettings = rawCommandSettings;
            PrinterBufferSettings = printerBufferSettings;
        }

        public IPrinterPageSettings PageSettings { get; }

        public IPrinterRawCommandSettings RawCommandSettings { get; }

        public IPrinterBufferSettings PrinterBufferSettings { get; }
    }
}
