/*
 * Builds TSPL label-printer command streams. Each layout element is first measured into the
 * context's cache, and unless only measuring, it is then written as text commands (TEXT, BARCODE,
 * REVERSE, BITMAP, BOX) or raw bitmap bytes onto the context's byte buffer. The instance overrides
 * pass the shared line break and current page settings into public static routines, so the same
 * logic also runs with other settings. A document opens with SIZE and CLS. Each page cut emits
 * PRINT 1 and then CLS, and EndDocument adds a final PRINT 1 only when something was placed on the
 * current page.
 */
using System;

using System.Collections.Generic;

using Brarovo.Common.Agent.Drivers.PrinterDrivers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CodePages;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Text positions and widths are derived from the fixed per-font dot metrics below, not from
    /// anything reported by the device.
    /// </summary>
    [DataClass ("TsplPrinterDriver")]
    public class TsplPrinterDriver :
        PortWriterDriver
    {
        /// <summary>
        /// Keys are code page numbers written as decimal strings, and each value is a
        /// space-separated hex-byte string; the table is exposed through
        /// DefaultCodePageCommandMapping.
        /// </summary>
        [Transient]
        public static
        readonly

        Dictionary<string, string> CodepagesToCommandMapping = new Dictionary<string, string>
        {
            { "437", "43 4F 44 45 50 41 47 45 20 34 33 37" },
            { "737", "43 4F 44 45 50 41 47 45 20 37 33 37" },
            { "850", "43 4F 44 45 50 41 47 45 20 38 35 30" },
            { "851", "43 4F 44 45 50 41 47 45 20 38 35 31" },
            { "852", "43 4F 44 45 50 41 47 45 20 38 35 32" },
            { "855", "43 4F 44 45 50 41 47 45 20 38 35 35" },
            { "857", "43 4F 44 45 50 41 47 45 20 38 35 37" },
            { "860", "43 4F 44 45 50 41 47 45 20 38 36 30" },
            { "861", "43 4F 44 45 50 41 47 45 20 38 36 31" },
            { "862", "43 4F 44 45 50 41 47 45 20 38 36 32" },
            { "863", "43 4F 44 45 50 41 47 45 20 38 36 33" },
            { "864", "43 4F 44 45 50 41 47 45 20 38 36 34" },
            { "865", "43 4F 44 45 50 41 47 45 20 38 36 35" },
            { "866", "43 4F 44 45 50 41 47 45 20 38 36 36" },
            { "869", "43 4F 44 45 50 41 47 45 20 38 36 39" },
            { "1250", "43 4F 44 45 50 41 47 45 20 31 32 35 30" },
            { "1251", "43 4F 44 45 50 41 47 45 20 31 32 35 31" },
            { "1252", "43 4F 44 45 50 41 47 45 20 31 32 35 32" },
            { "1253", "43 4F 44 45 50 41 47 45 20 31 32 35 33" },
            { "1254", "43 4F 44 45 50 41 47 45 20 31 32 35 34" },
            { "1255", "43 4F 44 45 50 41 47 45 20 31 32 35 35" },
            { "1256", "43 4F 44 45 50 41 47 45 20 31 32 35 36" },
            { "1257", "43 4F 44 45 50 41 47 45 20 31 32 35 37" },
            { "1258", "43 4F 44 45 50 41 47 45 20 31 32 35 38" },
            { "932", "43 4F 44 45 50 41 47 45 20 39 33 32" },
            { "936", "43 4F 44 45 50 41 47 45 20 39 33 36" },
            { "949", "43 4F 44 45 50 41 47 45 20 39 34 39" },
            { "950", "43 4F 44 45 50 41 47 45 20 39 35 30" },
            { "65001", "43 4F 44 45 50 41 47 45 20 55 54 46 2D 38" },
            { "28591", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 31" },
            { "28592", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 32" },
            { "28593", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 33" },
            { "28594", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 34" },
            { "28595", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 35" },
            { "28596", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 36" },
            { "28597", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 37" },
            { "28598", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 38" },
            { "28599", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 39" },
            { "28600", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 31 30" },
            { "28605", "43 4F 44 45 50 41 47 45 20 38 38 35 39 2D 31 35" }
        };

        /// <summary>
        /// Returns the shared static dictionary itself, so every instance sees the same entries.
        /// </summary>
        [Transient]
        public override

        Dictionary<string, string> DefaultCodePageCommandMapping
        {
            get
            {
                return CodepagesToCommandMapping;
            }
        }

        /// <summary>
        /// Terminator appended after every command and handed to each static routine.
        /// </summary>
        [Transient]
        private readonly
        string lineBreak = "\n";

        /// <summary>
        /// Maps font ids f0–f2 to the font character quoted in TEXT commands; any other FontId
        /// throws KeyNotFoundException in ProcessText.
        /// </summary>
        [Transient]
        private static
        readonly
        Dictionary<string, char> FontsEsc = new Dictionary<string, char>
        {
            { "f0", '1' },
            { "f1", '2' },
            { "f2", '3' }
        };

        /// <summary>
        /// Supplies the alignment digit of the BARCODE command; only these three keywords are
        /// accepted.
        /// </summary>
        [Transient]
        private static
        readonly
        Dictionary<string, char> AlignsEsc = new Dictionary<string, char>
        {
            { "center", '2' },
            { "left", '1' },
            { "right", '3' }
        };

        /// <summary>
        /// Size of one character in dots per font, as (width, height). Widths drive line capacity
        /// and text width, and heights become the line height; for example, f1 is 12 dots wide and
        /// 20 high.
        /// </summary>
        [Transient]
        public static
        Dictionary<string, ElementMetrics> FontsSizesInternal = new Dictionary<string, ElementMetrics>
        {
            { "f0", new ElementMetrics (8, 12) },
            { "f1", new ElementMetrics (12, 20) },
            { "f2", new ElementMetrics (16, 24) }
        };

        [Transient]
        public override

        Dictionary<string, ElementMetrics> FontsSizes
        {
            get
            {
                return FontsSizesInternal;
            }
        }

        /// <summary>
        /// Dot size of one QR module per size name, paired with QrMarginInModules below.
        /// </summary>
        [Transient]
        private static
        readonly
        Dictionary<string, byte> QrModuleSizes = new Dictionary<string, byte>
        {
            { "tiny", 3 },
            { "small", 4 },
            { "normal", 6 },
            { "large", 8 },
            { "extralarge", 10 }
        };

        /// <summary>
        /// Quiet zone in modules above and below the symbol: "normal" gives 6 × 1 = 6 dots, and
        /// "tiny" gives 3 × 2 = 6 dots.
        /// </summary>
        [Transient]
        private static
        readonly
        Dictionary<string, byte> QrMarginInModules = new Dictionary<string, byte>
        {
            { "tiny", 2 },
            { "small", 1 },
            { "normal", 1 },
            { "large", 1 },
            { "extralarge", 1 }
        };

        /// <summary>
        /// Added to every character width, so an f0 character occupies 8 + 2 = 10 dots.
        /// </summary>
        [Transient]
        private static
        readonly
        int InterCharSpace = 2;

        /// <summary>
        /// Resolved from the container on each access rather than held in a field.
        /// </summary>
        private static IImageHelper ImageHelper
        {
            get
            {
                return DiHelper. Container. Resolve <IImageHelper>();
            }
        }

        public override string Name
            => Properties.Resources.TsplDriverName;

        public override string Description
            => Properties.Resources.TsplDriverDescription;

        public override MarkupEncodingType MarkupEncodingType
            => MarkupEncodingType.Binary;

        public override bool CanPrintBarcode
            => true;

        public override bool CanPrintQrCode
            => true;

        public override bool CanPrintLogo
            => false;

        public override bool CanPrintImage
            => true;

        /// <summary>
        /// These effective values read the current PageSettings directly.
        /// </summary>
        public override int? EffectiveWidthInDots
            => PageSettings. PrintableWidth;

        public override int? EffectiveHeightInDots
            => PageSettings. PrintableHeight;

        public override int? EffectiveMarginTopInDots
            => PageSettings. MarginTop;

        public override int? EffectiveDpi
            => PageSettings. Dpi;

        /// <summary>
        /// A single shared instance returned by GetDefaultPageSettings.
        /// </summary>
        [Transient]
        public static
        readonly
        IPrinterPageSettings DefaultPageSettings
            = new PrinterPageSettings (printableWidth: 432, printableHeight: 320, dpi: 203, marginLeft: 1, marginRight: 1, marginTop: 0, marginBottom: 0);

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base. InitPrintParams (settings, baseWidth);

            // Characters per line for each font is the content width divided by character width
            // plus spacing, using integer division. A 430-dot content width gives 430/10 = 43,
            // 430/14 = 30 and 430/18 = 23.
            var contentWidth = ContentAreaSize. Item1;
            font0Width = contentWidth / (FontsSizes ["f0"]. Width + InterCharSpace);
            font1Width = contentWidth / (FontsSizes ["f1"]. Width + InterCharSpace);
            font2Width = contentWidth / (FontsSizes ["f2"]. Width + InterCharSpace);
        }

        public override IPrinterPageSettings GetDefaultPageSettings()
        {
            return DefaultPageSettings;
        }

        public override void StartDocument (IPrintingLayoutContext context)
        {
            // SIZE declares the label size in dots, and CLS clears the printer's image buffer;
            // both are always encoded as ASCII whatever the context encoding.
            context. Buffer. AddRange (System. Text. Encoding. ASCII. GetBytes (string. Format ("SIZE {0} dot, {1} dot{2}", PageSettings. PrintableWidth, PageSettings. PrintableHeight, lineBreak)));
            context. Buffer. AddRange (System. Text. Encoding. ASCII. GetBytes ("CLS" + lineBreak));
        }

        protected override ElementMetrics ProcessText (IPrintingLayoutContext context, TextElement textElement,
                                                        bool calculateOnly)
        {
            return ProcessText (context, textElement, PageSettings, lineBreak, calculateOnly);
        }

        public override ElementMetrics ProcessFeedLines (IPrintingLayoutContext context, int linesCount,
                                                        bool calculateOnly)
        {
            // A zero count returns Empty before the cache is touched.
            if (linesCount == 0)
                return ElementMetrics. Empty;

            if (! context. Cache. IsSet)
            {
                // Height is the f0 line height times the count, so 3 lines give 12 × 3 = 36 dots.
                // No command is appended in either mode.
                context. Cache. Set (
                    new ElementMetrics (
                        FontsSizes ["f0"]. Width,
                        FontsSizes ["f0"]. Height * linesCount));
            }

            return context. Cache. Metrics;
        }

        protected override ElementMetrics ProcessBarcode (IPrintingLayoutContext context,
                                                        BarcodeElement barcodeElement, bool calculateOnly)
        {
            return ProcessBarcode (context, barcodeElement, PageSettings, lineBreak, calculateOnly);
        }

        protected override ElementMetrics ProcessQrCode (IPrintingLayoutContext context,
                                                        QrCodeElement qrCodeElement, bool calculateOnly)
        {
            return ProcessQrCode (context, qrCodeElement, PageSettings, lineBreak, calculateOnly);
        }

        protected override ElementMetrics ProcessImage (IPrintingLayoutContext context,
                                                        ImageElement imageElement, bool calculateOnly)
        {
            return ProcessImage (context, imageElement, PageSettings, lineBreak, calculateOnly);
        }

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            ProcessPagecut (context, lineBreak);
        }

        public override void WriteRawCommand(IPrintingLayoutContext context, byte[] data)
        {
            WriteRawCommand (context, data, lineBreak);
        }

        public override IEnumerable < IList < byte>>EndDocument (IPrintingLayoutContext context)
        {
            return EndDocument (context, lineBreak, false);
        }

        public override IEnumerable<IList<byte>> GetTestDocumentAsByteStream(int testKind)
        {
            return GetTestDocumentAsByteStream (PageSettings, testKind, lineBreak);
        }

        public static ElementMetrics ProcessText (IPrintingLayoutContext context, TextElement textElement,
                                                        IPrinterPageSettings pageSettings, string lineBreak, bool calculateOnly)
        {
            ElementMetrics elementMetrics;

            // Metrics are computed once per element; later calls, including the rendering pass,
            // reuse the cached values.
            if (! context. Cache. IsSet)
            {
                var fontSize = TsplPrinterDriver. FontsSizesInternal [textElement. FontId];

                // Near the top of the page, the element is pushed down to the top margin;
                // otherwise it gets a 1-dot gap. With MarginTop 0, PosY 0 gives 0 and PosY 50
                // gives 1.
                var topMargin = context. PosY <= pageSettings. MarginTop ? pageSettings. MarginTop - context. PosY : 1;
                // Width counts the trimmed text, e.g. "AB " in f0 gives 2 × 10 = 20 dots, although
                // the TEXT command below prints the text as given.
                var width = textElement. Text. Trim (). Length * (fontSize. Width + InterCharSpace);

                context. Cache. Set (
                    new ElementMetrics (
                        width: width,
                        height: fontSize. Height,
                        marginLeft: 0,
                        marginRight: 0,
                        marginTop: topMargin,
                        marginBottom: 1));
            }

            elementMetrics = context. Cache. Metrics;

            if (! calculateOnly)
            {
                var font = TsplPrinterDriver. FontsEsc [textElement. FontId];

                // TEXT fields are x, y, font, rotation 0, and horizontal and vertical scale 1,
                // followed by the escaped text. The invariant culture keeps the numbers free of
                // locale separators.
                var buffer = string. Format (System. Globalization. CultureInfo. InvariantCulture,
                                                "TEXT {0},{1},\"{2}\",0,1,1,\"{3}\"{4}",
                                                pageSettings. MarginLeft, context. PosY + elementMetrics. MarginTop, font,
                                                PrinterDriverHelper. EscapeChars (textElement. Text), lineBreak);
                context. Buffer. AddRange (context. Encoding. GetBytes (buffer));

                // REVERSE inverts a rectangle covering the text, widened by up to 2 dots to the
                // left and 1 dot above, with width and height clamped to the printable area.
                if (textElement. IsReverse)
                {
                    var reverseAreaMarginLeft = Math. Max (0, pageSettings. MarginLeft - 2);
                    var reverseAreaMarginTop = Math. Max (0, context. PosY - 1);

                    // Worked example with MarginLeft 1, MarginRight 1, printable width 432, PosY
                    // 40, top margin 1, f0 and width 20. Left becomes max(0, −1) = 0 and y becomes
                    // 40. Width is min(432 − 0 − 1, 20 + 1) = 21, and height is 12 + 1 + 40 + 1 −
                    // 39 = 15.
                    buffer = string. Format (System. Globalization. CultureInfo. InvariantCulture,
                        "REVERSE {0},{1},{2},{3}\n",
                        reverseAreaMarginLeft,
                        context. PosY + elementMetrics. MarginTop - 1,
                        Math. Min (pageSettings. PrintableWidthOrDefault - reverseAreaMarginLeft - pageSettings. MarginRight,
                            elementMetrics. Width + (pageSettings. MarginLeft - reverseAreaMarginLeft)),
                        Math. Min (pageSettings. PrintableHeightOrDefault,
                            elementMetrics. Height + 1 + context. PosY + elementMetrics. MarginTop - reverseAreaMarginTop));
                    context. Buffer. AddRange (context. Encoding. GetBytes (buffer));
                }
            }

            return elementMetrics;
        }

        public static ElementMetrics ProcessBarcode (IPrintingLayoutContext context,
                                                        BarcodeElement barcodeElement, IPrinterPageSettings pageSettings,
                                                        string lineBreak, bool calculateOnly)
        {
            // Without an image helper, the barcode size cannot be measured, so nothing is printed.
            if (ImageHelper == null)
                return ElementMetrics. Empty;

            if (! context. Cache. IsSet)
            {
                // Size comes from the helper for EAN-13 with a factor of 2, plus 3 dots above and
                // below; the y of PosY + 3 below matches that top margin.
                context. Cache. Set (
                    ImageHelper.CalcEan13BarcodeSize (barcodeElement, 2).AddMarginsVert (3, 3));
            }

            var metrics = context. Cache. Metrics;

            if (! calculateOnly)
            {
                var x = GetPositionX (pageSettings, barcodeElement. Align);
                // Left and centre positions are shifted right by (8 + 12) / 2 = 10 dots; a
                // right-aligned barcode keeps its base position.
                if (barcodeElement. Align != "right")
                {
                    x += (TsplPrinterDriver. FontsSizesInternal ["f0"]. Width + TsplPrinterDriver. FontsSizesInternal ["f1"]. Width) / 2;
                }
                var align = TsplPrinterDriver. AlignsEsc [barcodeElement. Align];
                // BARCODE fields are x, y, "EAN13", bar height, human-readable flag, rotation 0,
                // narrow and wide widths 2, alignment, and data. With HRI on, the f1 text height
                // is taken out of the bar height, so a measured height of 80 gives 80 − 1 − 20 =
                // 59 dots.
                var buffer = string. Format (System. Globalization. CultureInfo. InvariantCulture,
                                                "BARCODE {0},{1},\"EAN13\",{2},{3},0,2,2,{4},\"{5}\"{6}",
                                                x, context. PosY + 3,
                                                barcodeElement. IsHri ? metrics. Height - 1 - TsplPrinterDriver. FontsSizesInternal ["f1"]. Height : metrics. Height - 1,
                                                barcodeElement. IsHri ? 2 : 0, align,
                                                PrinterDriverHelper. EscapeChars (barcodeElement. Barcode),
                                                lineBreak);
                context. Buffer. AddRange (context. Encoding. GetBytes (buffer));
            }

            return metrics;
        }

        public static ElementMetrics ProcessQrCode (IPrintingLayoutContext context,
                                                    QrCodeElement qrCodeElement, IPrinterPageSettings pageSettings,
                                                    string lineBreak, bool calculateOnly)
        {
            if (ImageHelper == null)
                return ElementMetrics. Empty;

            if (! context. Cache. IsSet)
            {
                // An unknown size name throws KeyNotFoundException from both lookups.
                var moduleSize = TsplPrinterDriver. QrModuleSizes [qrCodeElement. Size];
                var marginInModules = TsplPrinterDriver. QrMarginInModules [qrCodeElement. Size];
                var margin = moduleSize * marginInModules;
                var metrics = ImageHelper.CalcQrCodeSizeWithMargins (qrCodeElement, moduleSize, marginInModules);
                // The symbol is rendered at the width the helper computed, quiet zone included.
                var qrCode = ImageHelper.CreateQrCodeFromElement (qrCodeElement, metrics. Width);

                // Vertical margins equal to the quiet zone are added to the image's metrics before
                // caching, so the layout reserves that space above and below.
                var qrCodeMetrics = qrCode. Metrics. AddMarginsVert (
                    marginTop: margin,
                    marginBottom: margin);

                qrCode. Metrics = qrCodeMetrics;
                context. Cache. Set (qrCode);
            }

            // If the helper produced no image, the element takes no space and writes nothing.
            if (context. Cache. Image == null)
                return ElementMetrics. Empty;

            if (! calculateOnly)
            {
                WriteImage (context, context. Cache. Image, pageSettings, lineBreak, qrCodeElement. Align);
            }

            return context. Cache. Metrics;
        }

        public static ElementMetrics ProcessImage (IPrintingLayoutContext context,
                                                        ImageElement imageElement, IPrinterPageSettings pageSettings,
                                                        string lineBreak, bool calculateOnly)
        {
            // A non-positive content width leaves no room for an image, so the element is skipped.
            var contentAreaSize = PrinterDriverHelper. CalculateContentAreaSize (pageSettings);
            if (contentAreaSize. Item1 <= 0)
                return ElementMetrics. Empty;

            if (! context. Cache. IsSet)
            {
                // The helper builds the image against the content area size, and the result,
                // possibly null, is cached for both passes.
                context. Cache. Set (
                    ImageHelper.CreateImageFromElement (imageElement, contentAreaSize));
            }

            var image = context. Cache. Image;
            if (image == null)
                return ElementMetrics. Empty;

            if (! calculateOnly)
            {
                WriteImage (context, image, pageSettings, lineBreak, imageElement. Align);
            }

            // The image's own metrics are returned, not the cache's metrics.
            return image. Metrics;
        }

        private static void WriteImage (IPrintingLayoutContext context, MonoImage image,
                                        IPrinterPageSettings pageSettings,
                                        string lineBreak, string align)
        {
            // Horizontal position uses the image width and the alignment keyword.
            var x = PrinterDriverHelper.GetPositionX (pageSettings, image. Width, align);
            // Bitmap rows are sent uncompressed, a set bit for a white dot (the command prints the
            // dots whose bit is 0). The header reports the width in bytes per row and the height in dots.
            var imageData = ImageHelper.ImageToByteArray (image, invertColors: true);

            // BITMAP fields are x, y, row width in bytes, height in dots, and mode 0, followed
            // directly by the raw row bytes.
            var header = string. Format (System. Globalization. CultureInfo. InvariantCulture,
                                            "BITMAP {0},{1},{2},{3},0,",
                                            x, context. PosY,
                                            imageData. BytesPerRow, image. Height);

            // The header, the bitmap bytes and the terminator must be appended in this order,
            // because the printer reads exactly width × height bytes after the last comma.
            context. Buffer. AddRange (context. Encoding. GetBytes (header));
            context. Buffer. AddRange (imageData. Image);
            context. Buffer. AddRange (context. Encoding. GetBytes (lineBreak));
        }

        public static void ProcessPagecut(IPrintingLayoutContext context, string lineBreak)
        {
            // PRINT 1 outputs the current label, and CLS clears the image buffer for the next one.
            context. Buffer. AddRange(System. Text. Encoding. ASCII. GetBytes("PRINT 1" + lineBreak));
            context. Buffer. AddRange(System. Text. Encoding. ASCII. GetBytes("CLS" + lineBreak));
        }

        public static void WriteRawCommand(IPrintingLayoutContext context, byte[] data,
                                                        string lineBreak)
        {
            // A null line break is treated as an empty terminator.
            PrinterDriver.WriteRawCommandWithNewLine(context, data, context.Encoding.GetBytes (lineBreak ?? ""));
        }

        /// <summary>
        /// This is an iterator, so nothing, including the append below, happens until the caller
        /// enumerates it.
        /// </summary>
        public static IEnumerable < IList < byte>> EndDocument (IPrintingLayoutContext context,
                                                                        string lineBreak, bool splitByPages)
        {
            var enc = System. Text. Encoding. ASCII;
            var printCmd = enc. GetBytes ("PRINT 1" + lineBreak);

            // In split mode, the buffer and the PRINT command come back as separate chunks, and
            // the buffer is left unchanged.
            if (splitByPages)
            {
                yield return context. Buffer;
                if (context. HasPrintingOnPage)
                {
                    yield return printCmd;
                }
                yield break;
            }

            // PRINT 1 is added only when something was placed on the current page, so an empty
            // trailing page is not printed.
            if (context. HasPrintingOnPage)
            {
                context. Buffer. AddRange (printCmd);
            }
            yield return context. Buffer;
        }

        public static IEnumerable < IList < byte>>GetTestDocumentAsByteStream (IPrinterPageSettings pageSettings,
                                                                                                int testKind,
                                                                                                string lineBreak)
        {
            // A fresh context keeps the test output separate from any document in progress.
            var printingContext = new PrintingLayoutContext ();

            printingContext. Buffer. AddRange (
                printingContext.
                Encoding.
                GetBytes (
                    string.
                        Format ("SIZE {0} dot, {1} dot{2}", pageSettings. PrintableWidth, pageSettings. PrintableHeight,
                                lineBreak)));
            printingContext. Buffer. AddRange (System. Text. Encoding. ASCII. GetBytes ("CLS" + lineBreak));

            // A frame is drawn around the whole printable area, with corners at 0,0 and (width −
            // 1, height − 1).
            WriteRectangle (printingContext, 0, 0, pageSettings. PrintableWidthOrDefault - 1,
                            pageSettings. PrintableHeightOrDefault - 1, lineBreak);

            printingContext. Buffer. AddRange (System. Text. Encoding. ASCII. GetBytes ("PRINT 1" + lineBreak));

            yield return printingContext. Buffer;
        }

        /// <summary>
        /// Base x per alignment, with MarginLeft 1, MarginRight 1 and width 432: left gives 1,
        /// centre gives (432 + 1 − 1) / 2 = 216, and right gives 431. Any other keyword throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static int GetPositionX (IPrinterPageSettings pageSettings, string align)
        {
            switch (align)
            {
                case "left":
                    return pageSettings. MarginLeft;
                case "center":
                    return (pageSettings. PrintableWidthOrDefault + pageSettings. MarginLeft - pageSettings. MarginRight) / 2;
                case "right":
                    return Math. Max (0, pageSettings. PrintableWidthOrDefault - pageSettings. MarginRight);
                default:
                    throw new ArgumentOutOfRangeException ("align");
            }
        }

        /// <summary>
        /// Each corner of the box gets its coordinates as an f0 label inset 5 dots. The font name
        /// lookup succeeds only if it is one of the FontsEsc keys.
        /// </summary>
        public static void WriteRectangle(IPrintingLayoutContext context, int x1, int y1, int x2,
                                            int y2, string lineBreak)
        {
            var font = Brarovo.Framework.Common.Print.Tags.TagFont.F0.Name;
            var cmdFont = FontsEsc[font];

            // The top-left label is placed at x 5 rather than at x1 + 5.
            var text = string.Format("({0},{1})", x1, y1);
            context.Buffer.AddRange(context.Encoding.GetBytes(string.Format("TEXT {0},{1},\"{2}\",0,1,1,\"{3}\"{4}",
                5, y1 + 5, cmdFont, text, lineBreak)));
            text = string.Format("({0},{1})", x2, y1);

            // Right-side labels are shifted left by their width. With x2 431, "(431,0)" is 7 × 10
            // = 70 dots wide, so it starts at 431 − 70 − 5 = 356.
            int textSize = GetTextSize(text, font). Item1;
            context.Buffer.AddRange(context.Encoding.GetBytes(string.Format("TEXT {0},{1},\"{2}\",0,1,1,\"{3}\"{4}",
                x2 - textSize - 5, y1 + 5, cmdFont, text, lineBreak)));
            text = string.Format("({0},{1})", x1, y2);

            // Bottom labels are raised by the font height plus 5; with y2 319 they sit at 319 − 12
            // − 5 = 302.
            var yOffset = GetTextSize(text, font). Item2;
            context.Buffer.AddRange(context.Encoding.GetBytes(string.Format("TEXT {0},{1},\"{2}\",0,1,1,\"{3}\"{4}",
                5, y2 - yOffset - 5, cmdFont, text, lineBreak)));
            text = string.Format("({0},{1})", x2, y2);

            var size = GetTextSize(text,font);
            textSize = size.Item1;
            yOffset = size.Item2;

            context.Buffer.AddRange(context.Encoding.GetBytes(string.Format("TEXT {0},{1},\"{2}\",0,1,1,\"{3}\"{4}",
                x2 - textSize - 5, y2 - yOffset - 5, cmdFont, text, lineBreak)));
            // BOX draws the outline from (x1, y1) to (x2, y2) with a line thickness of 1.
            context.Buffer.AddRange(context.Encoding.GetBytes(string.Format("BOX {0},{1},{2},{3},1{4}", x1, y1, x2, y2,
                    lineBreak)));
        }

        public static (int Width, int Height) GetTextSize(string text, string font)
        {
            // Uses the untrimmed length, unlike ProcessText; an unknown font throws
            // KeyNotFoundException.
            int width = (FontsSizesInternal[font].Width + InterCharSpace) * text.Length;
            int height = FontsSizesInternal[font].Height;
            return (width, height);
        }
    }
}
