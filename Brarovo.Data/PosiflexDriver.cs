/*
 * Posiflex receipt printer driver that turns layout elements into ESC/POS byte commands appended
 * to the context buffer. StartDocument sends ESC @ so every document begins from the printer's
 * default state. Text, barcode and QR output go to the shared PrinterDriver routines, with this
 * class's font, attribute and module-size tables; logo output, code pages and the raw command set
 * come from EpsonT88Driver. Each Process method is called with calculateOnly set for layout and
 * cleared for printing; ProcessFeedLines caches its metrics so both passes return the same size.
 */
using System.Collections.Generic;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Reuses the code page commands, raw command set and logo printing of EpsonT88Driver.
    /// </summary>
    [DataClass("PosiflexDriver")]
    public class PosiflexDriver : PortWriterDriver
    {
        #region properties

        /// <inheritdoc />
        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping => EpsonT88Driver.CodePagesToCommandMapping;

        /// <summary>
        /// Font 1 and font 2 select through ESC ! print modes; the sizes in fontsSizes must match
        /// the glyphs these modes produce.
        /// </summary>
        [Transient]
        private readonly Dictionary<string, byte[]> fontsEsc = new Dictionary<string, byte[]>
        {
            {"f0", new byte[] {0x1b, 0x21, 0}}, //ESC ! 0
            {"f1", new byte[] {0x1b, 0x21, 49}}, //ESC ! 49
            {"f2", new byte[] {0x1b, 0x21, 48}}, //ESC ! 48
        };

        /// <summary>
        /// Character cell width and height in dots for each font id. The keys match fontsEsc so
        /// text processing can look up both tables with the same id, and the f0 entry also sizes
        /// feed lines and barcode text.
        /// </summary>
        [Transient]
        private readonly Dictionary<string, ElementMetrics> fontsSizes = new Dictionary<string, ElementMetrics>
        {
            {"f0", new ElementMetrics(12, 24)},
            {"f1", new ElementMetrics(18, 32)},
            {"f2", new ElementMetrics(24, 48)},
        };

        /// <inheritdoc />
        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

        /// <summary>
        /// On and off command pairs for the text attributes in ESC/POS: ESC E (emphasis), a null
        /// pair for which nothing is sent, GS B (reverse) and ESC - (underline).
        /// </summary>
        [Transient]
        private readonly FontAttributesEsc fontAttributesEsc = new FontAttributesEsc(
            new byte[] {27, 69, 1}, //ESC E 1
            new byte[] {27, 69, 0}, //ESC E 0
            null,
            null,
            new byte[] {29, 66, 1}, //GS B 1
            new byte[] {29, 66, 0}, //GS B 0
            new byte[] {27, 45, 1}, //ESC - 1
            new byte[] {27, 45, 0} //ESC - 0
        );

        /// <summary>
        /// Barcode start sequence; barcodeEndEsc is never assigned and stays null.
        /// </summary>
        [Transient]
        private readonly byte[] barcodeBeginEsc = {0x1D, 0x6B, 0x43, 0x0D};

        [Transient]
        private readonly byte[] barcodeEndEsc;

        /// <summary>
        /// Maps a QR size name to the module size byte passed to the shared QR routine, from 1 dot
        /// for tiny up to 7 for extralarge.
        /// </summary>
        [Transient]
        private readonly Dictionary<string, byte> qrModuleSizes = new Dictionary<string, byte>
        {
            {"tiny", 0x01},
            {"small", 0x03},
            {"normal", 0x05},
            {"large", 0x06},
            {"extralarge", 0x07}
        };

        public override string Name => "Posiflex";

        public override string Description => Resources.PosiflexDriverDescription;

        #endregion properties

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            // The fixed widths are assigned after the base call, so any values the base sets for
            // them are replaced.
            base.InitPrintParams(settings, baseWidth);
            // Fixed line widths: 42, 28 and 21 characters, matching 504 dots divided by 12, 18 and
            // 24; page settings do not change them.
            font0Width = 42;
            font1Width = 28;
            font2Width = 21;
        }

        #region implementation

        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Xml;

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => true;

        public override bool CanPrintImage => false;

        /// <inheritdoc />
        public override IPrinterPageSettings GetDefaultPageSettings() => PrinterPageSettings.Default;

        /// <inheritdoc />
        public override PrinterSupportedRawCommands GetSupportedRawCommands() => EpsonT88Driver.EpsonT88SupportedRawCommands;

        /// <inheritdoc />
        public override void StartDocument(IPrintingLayoutContext context)
        {
            // инициализация сбрасывает шрифт
            context.Buffer.AddRange(new byte[] {0x1B, 0x40}); // "ESC @"
        }

        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, bool calculateOnly)
        {
            // Font selection, cell sizes and attribute commands all come from this class's tables;
            // the shared routine decides what to emit.
            return PrinterDriver.ProcessText(context, textElement, fontsEsc, fontsSizes, fontAttributesEsc, calculateOnly);
        }

        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly)
        {
            // No lines means no height and no bytes, and the cache is left untouched.
            if (linesCount == 0)
            {
                return ElementMetrics.Empty;
            }

            // Height is counted in f0 lines, so 3 lines give 3 * 24 = 72 dots with a width of 12.
            if (context.Cache.IsSet == false)
            {
                var feedLinesMetrics = FontsSizes["f0"];
                var height = feedLinesMetrics.Height * linesCount;
                context.Cache.Set(new ElementMetrics(feedLinesMetrics.Width, height));
            }
            var metrics = context.Cache.Metrics;

            // The metrics are reserved in both passes, but the ESC d feed command is written only
            // when printing.
            if (calculateOnly == false)
            {
                //print and ESC d n - print and feed n lines
                context.Buffer.AddRange(new byte[] {0x1B, 0x64, (byte) linesCount});
            }
            // The same cached metrics are returned in both passes, keeping layout and print
            // positions aligned.
            return metrics;
        }

        protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly)
        {
            // Human-readable barcode text uses the f0 font, selected with ESC ! 0, and its 24-dot
            // height is passed as a byte.
            return PrinterDriver.ProcessBarcode(context, barcodeElement, fontsEsc["f0"], (byte) FontsSizes["f0"].Height, barcodeBeginEsc, barcodeEndEsc, calculateOnly);
        }

        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
        {
            // CorrectionMap0123 supplies the error correction values sent with the code.
            return PrinterDriver.ProcessQrCode(context, qrCodeElement, qrModuleSizes, PrinterDriver.CorrectionMap0123, calculateOnly);
        }

        protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement, bool calculateOnly)
        {
            // The Epson routine is given this driver's PageSettings, so logo placement follows the
            // current page.
            return EpsonT88Driver.ProcessLogo(context, logoElement, PageSettings, calculateOnly);
        }

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            //Full/Semi-Cut:GS V 1 // full cut, partial cut GS V 49
            context.Buffer.AddRange(new byte[] {0x1D, 0x56, 49});
        }

        #endregion implementation
    }
}
