using System.Collections.Generic;

namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>The raw commands (hex bytes) a printer is set up with, in place of its driver's own.</summary>
    public interface IPrinterRawCommandSettings
    {
        string Text { get; }

        string Barcode { get; }

        string Qrcode { get; }

        string Logo { get; }

        string Bell { get; }

        /// <summary>The cash drawer pulse.</summary>
        string Pulse { get; }

        IReadOnlyList<ICodePageCommandMapping> CodePageCommandMapping { get; }
    }
}
