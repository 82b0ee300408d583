namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>The page of a printer, in dots; null sizes are not set.</summary>
    public interface IPrinterPageSettings
    {
        int? PrintableWidth { get; }

        int? PrintableHeight { get; }

        int? PrintableWidthInMm { get; }

        int? PrintableHeightInMm { get; }

        /// <summary>The lines of a page, for printers that count pages in lines.</summary>
        int? LinesOnPage { get; }

        int? MarginTopInLines { get; }

        int? Dpi { get; }

        int MarginLeft { get; }

        int MarginRight { get; }

        int MarginTop { get; }

        int MarginBottom { get; }

        /// <summary>The printable width, 0 when not set.</summary>
        int PrintableWidthOrDefault { get; }

        /// <summary>The printable height, 0 when not set.</summary>
        int PrintableHeightOrDefault { get; }

        /// <summary>The printable width less the side margins, never below 0.</summary>
        int ContentWidth { get; }
    }
}
