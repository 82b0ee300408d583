/*
 * Turns laid-out print elements into ZPL II command bytes for a label printer. InitPrintParams
 * must run first: it records the page orientation and per-font capacities, which StartDocument and
 * the element handlers then use. StartDocument opens a label format. The text, barcode, QR and
 * image handlers append positioned field commands to the shared context buffer at context.PosY.
 * ProcessPagecut closes one label and opens the next, and EndDocument closes the last label and
 * yields the buffer. Element sizes go through the context cache, so measuring and writing calls on
 * the same cache return the same size.
 */
namespace Brarovo.Data;

using System;
using System.Collections.Generic;
using System.Text;
using Common.Agent.Drivers.PrinterDrivers;
using Framework.Common;
using Framework.Common.DependencyInjection;
using Framework.Common.Print.Image;
using Framework.Common.Print.Tags;
using Framework.Common.Print.VirtualTape.Drivers;
using Framework.Common.Print.VirtualTape.Encoders;
using Framework.Common.Print.VirtualTape.ParsedElements;
using Framework.Data;
using Properties;

[DataClass(nameof(Zpl2PrinterDriver))]
public class Zpl2PrinterDriver : PortWriterDriver
{
    /// <summary>
    /// Maps a code page number, written as decimal text, to a space-separated hex command string.
    /// The base driver reads it through DefaultCodePageCommandMapping.
    /// </summary>
    private static readonly Dictionary<string, string> CodepagesToCommandMapping = new() {
        { "437", "5E 43 49 30" },
        { "850", "5E 43 49 31" },
        { "865", "5E 43 49 34" },
        { "932", "5E 43 49 31 35" },
        { "936", "5E 43 49 31 36" },
        { "1252", "5E 43 49 31 32" },
    };

    [Transient]
    public override Dictionary<string, string> DefaultCodePageCommandMapping {
        get { return CodepagesToCommandMapping; }
    }

    /// <summary>
    /// QR module size in dots for each named size. The key comes straight from QrCodeElement.Size,
    /// so any other size name makes the indexer in ProcessQrCode throw KeyNotFoundException.
    /// </summary>
    [Transient]
    private readonly Dictionary<string, byte> qrModuleSizes = new() {
        { "tiny", 3 },
        { "small", 4 },
        { "normal", 6 },
        { "large", 8 },
        { "extralarge", 10 },
    };

    /// <summary>
    /// Quiet-zone width in modules, paired with qrModuleSizes by the same key: "normal" gives 6-dot
    /// modules with a 1-module margin, "tiny" gives 3-dot modules with 2.
    /// </summary>
    [Transient]
    private readonly Dictionary<string, byte> qrMarginInModules = new() {
        { "tiny", 2 },
        { "small", 1 },
        { "normal", 1 },
        { "large", 1 },
        { "extralarge", 1 },
    };

    /// <summary>
    /// Glyph sizes (width, height) passed to the ^A font command and used by GetTextSize. Text
    /// elements can only use the font ids listed here, since the lookups are indexers.
    /// </summary>
    [Transient]
    public static Dictionary<string, ElementMetrics> FontsSizesInternal = new() {
        { "f0", new ElementMetrics(12, 14) },
        { "f1", new ElementMetrics(16, 25) },
        { "f2", new ElementMetrics(20, 30) },
    };

    /// <summary>
    /// Layout advances per font, including the space the printer leaves between glyphs. ProcessText
    /// positions and measures text with these sizes, not with the ^A sizes.
    /// </summary>
    [Transient]
    public static Dictionary<string, ElementMetrics> FontsSizesWithGaps = new() {
        { "f0", new ElementMetrics(12, 15) },
        { "f1", new ElementMetrics(18, 24) },
        { "f2", new ElementMetrics(23, 25) },
    };

    [Transient]
    public override Dictionary<string, ElementMetrics> FontsSizes {
        get { return FontsSizesInternal; }
    }

    /// <summary>
    /// Set only in InitPrintParams and holds the enum default until then. Only TOP_TO_BOTTOM or
    /// BOTTOM_TO_TOP cause a ^PO command to be emitted.
    /// </summary>
    [Transient]
    private PrintOrientation printOrientation;

    [Transient]
    public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(
        printableWidth: 432, // 203 dpi -> 54 mm printable width
        printableHeight: 320, // 203 dpi -> 40 mm printable height
        dpi: 203, marginLeft: 0, marginRight: 0, marginTop: 0, marginBottom: 0);

    [Transient]
    private readonly string lineBreak = "\n";

    /// <summary>
    /// Resolved from the DI container on every access, so each null check and each later call does
    /// a fresh resolve.
    /// </summary>
    private static IImageHelper ImageHelper
    {
        get {
            return DiHelper.Container.Resolve<IImageHelper>();
        }
    }

    #region implementation of PrinterDriver

    public override string Name {
        get { return Resources.Zpl2DriverName; }
    }

    public override string Description {
        get { return Resources.Zpl2DriverDescription; }
    }

    public override MarkupEncodingType MarkupEncodingType {
        get { return MarkupEncodingType.ASCII; }
    }

    public override bool CanPrintBarcode {
        get { return true; }
    }

    public override bool CanPrintQrCode {
        get { return true; }
    }

    public override bool CanPrintLogo {
        get { return false; }
    }

    public override bool CanPrintImage {
        get { return true; }
    }

    /// <summary>
    /// The effective values pass the page settings through unchanged.
    /// </summary>
    public override int? EffectiveWidthInDots {
        get { return PageSettings.PrintableWidth; }
    }

    public override int? EffectiveHeightInDots {
        get { return PageSettings.PrintableHeight; }
    }

    public override int? EffectiveMarginTopInDots {
        get { return PageSettings.MarginTop; }
    }

    public override int? EffectiveDpi {
        get { return PageSettings.Dpi; }
    }

    /// <summary>
    /// Base settings are applied first because ContentAreaSize below depends on them. Each font
    /// capacity is the content width divided by the gap-inclusive glyph width, using integer
    /// division: for 432 dots, f0 gives 36, f1 gives 24 and f2 gives 432/23 = 18.
    /// </summary>
    public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
    {
        base.InitPrintParams(settings, baseWidth);

        // Only port-writer settings carry an orientation. Other settings leave the previous
        // orientation in place.
        var driverSettings = settings as PortWriterDriverSettings;
        if (driverSettings != null) {
            printOrientation = driverSettings.PageSettings?.PrintOrientation ?? PrintOrientation.DEFAULT;
        }

        var pageWidth = ContentAreaSize.Width;
        font0Width = pageWidth / FontsSizesWithGaps["f0"].Width;
        font1Width = pageWidth / FontsSizesWithGaps["f1"].Width;
        font2Width = pageWidth / FontsSizesWithGaps["f2"].Width;
    }

    public override IPrinterPageSettings GetDefaultPageSettings()
    {
        return DefaultPageSettings;
    }

    /// <summary>
    /// ^XA opens the format, and ^PW and ^LL fix the label width and length in dots from the page
    /// settings. ^PON prints in normal orientation and ^POI inverts the label 180 degrees.
    /// </summary>
    public override void StartDocument(IPrintingLayoutContext context)
    {
        var encoding = Encoding.ASCII;

        context.Buffer.AddRange(encoding.GetBytes("^XA" + lineBreak));
        context.Buffer.AddRange(encoding.GetBytes($"^PW{PageSettings.PrintableWidth}" + lineBreak));
        context.Buffer.AddRange(encoding.GetBytes($"^LL{PageSettings.PrintableHeight}" + lineBreak));

        if (printOrientation == PrintOrientation.TOP_TO_BOTTOM)
        {
            context.Buffer.AddRange(context.Encoding.GetBytes("^PON" + lineBreak));
        }
        else if (printOrientation == PrintOrientation.BOTTOM_TO_TOP)
        {
            context.Buffer.AddRange(context.Encoding.GetBytes("^POI" + lineBreak));
        }
    }

    protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, bool calculateOnly)
    {
        var fontWidth = FontsSizesInternal[textElement.FontId].Width;
        var fontHeight = FontsSizesInternal[textElement.FontId].Height;
        var textWidthW = FontsSizesWithGaps[textElement.FontId].Width;
        var textHeightW = FontsSizesWithGaps[textElement.FontId].Height;

        // Metrics are built once per cached element: full content width, and the gap-inclusive
        // font height plus 2 dots when underlined. The top margin fills the gap to
        // PageSettings.MarginTop if PosY hasn't reached it, and is 1 dot otherwise; with MarginTop
        // 0, PosY 0 gives 0 and PosY 40 gives 1.
        if (!context.Cache.IsSet)
        {
            var marginTop = context.PosY <= PageSettings.MarginTop ? PageSettings.MarginTop - context.PosY : 1;
            var underlineHeight = textElement.IsUnderline ? 2 : 0;

            context.Cache.Set(new ElementMetrics(PageSettings.ContentWidth, textHeightW + underlineHeight, 0, 0, marginTop, 1));
        }

        var metrics = context.Cache.Metrics;
        if (!calculateOnly)
        {
            // Leading spaces become an X offset instead of being printed: for "   Total" in f1,
            // index is 3, so posX = MarginLeft + 18 × 3 = 54. Whitespace-only text has length 0,
            // writes nothing and still returns the line metrics, so it acts as a blank line.
            var trimmedMessage = textElement.Text.Trim();
            var index = textElement.Text.IndexOf(trimmedMessage, StringComparison.Ordinal);
            var length = trimmedMessage.Length;

            // there is a gap between symbols in printer fonts, consider this gap at width calculation
            // line width will be less than page width and rest prespace works as align
            var posX = PageSettings.MarginLeft + (textWidthW * index);
            if (length > 0)
            {
                // ^AAN selects font A with normal rotation at the ^A glyph size, not the
                // gap-inclusive one.
                context.Buffer.AddRange(context.Encoding.GetBytes($"^AAN,{fontHeight},{fontWidth}" + lineBreak));

                // Reverse text first gets a black box starting one dot up and left of the text and
                // two dots larger. Its border thickness equals its height, so it is solid; five f0
                // characters give a 62 × 17 box.
                if (textElement.IsReverse)
                {
                    context.Buffer.AddRange(context.Encoding.GetBytes($"^FO{posX - 1},{context.PosY + metrics.MarginTop - 1}" + lineBreak));
                    context.Buffer.AddRange(context.Encoding.GetBytes($"^GB{(textWidthW * length) + 2},{textHeightW + 2},{textHeightW + 2},B,0^FS" + lineBreak));
                }

                context.Buffer.AddRange(context.Encoding.GetBytes($"^FO{posX},{context.PosY + metrics.MarginTop}" + lineBreak));

                // ^FR makes the next field print reversed against what is already below, so the
                // text shows white on the box.
                if (textElement.IsReverse)
                {
                    context.Buffer.AddRange(context.Encoding.GetBytes("^FR"));
                }

                // ^FH turns on underscore hex escapes in the following ^FD data, which the output
                // of EscapeForZpl relies on.
                context.Buffer.AddRange(context.Encoding.GetBytes($"^FH^FD{EscapeForZpl(trimmedMessage)}{lineBreak}"));
                context.Buffer.AddRange(context.Encoding.GetBytes($"^FS{lineBreak}"));

                // The underline is a 1-dot box placed one dot below the gap-inclusive text height
                // and as wide as the trimmed text. This is why the cached height adds 2 dots for
                // underlined text.
                if (textElement.IsUnderline)
                {
                    context.Buffer.AddRange(context.Encoding.GetBytes($"^FO{posX},{context.PosY + metrics.MarginTop + textHeightW + 1}" + lineBreak));
                    context.Buffer.AddRange(context.Encoding.GetBytes($"^GB{textWidthW * length},1,1" + lineBreak));
                    context.Buffer.AddRange(context.Encoding.GetBytes($"^FS{lineBreak}"));
                }
            }
        }

        return metrics;
    }

    /// <summary>
    /// Emits no commands, because a feed is only vertical advance. Its size is linesCount rows of
    /// gap-inclusive f0, so 3 lines give 12 × 45. Zero lines give empty metrics.
    /// </summary>
    public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly)
    {
        if (linesCount == 0)
        {
            return ElementMetrics.Empty;
        }

        if (!context.Cache.IsSet)
        {
            var lineSize = FontsSizesWithGaps["f0"];
            context.Cache.Set(new ElementMetrics(lineSize.Width, lineSize.Height * linesCount));
        }

        return context.Cache.Metrics;
    }

    protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly)
    {
        if (ImageHelper == null)
        {
            return ElementMetrics.Empty;
        }

        // The EAN-13 size comes from the image helper with 2 as its argument, and 3 dots are added
        // above and below.
        var barcodeSize = ImageHelper.CalcEan13BarcodeSize(
            barcodeElement,
            2).AddMarginsVert(3, 3);
        
        // With a human-readable line, the bar height is capped at 20 and 15 + 2 dots are reserved
        // for the digits: a 60-dot size gives bars of 20 and metrics of 37. Without the line, it
        // gives bars of 60 and metrics of 74.
        var barcodeHeight = barcodeElement.IsHri ? Math.Min(20, barcodeSize.Height - 15) : barcodeSize.Height;
        var metricsHeight = barcodeElement.IsHri ? barcodeHeight + 15 + 2 : barcodeHeight + 14;
        var metrics = new ElementMetrics(barcodeSize.Width, metricsHeight, barcodeSize.MarginLeft, barcodeSize.MarginRight, barcodeSize.MarginTop, barcodeSize.MarginBottom);

        if (!calculateOnly)
        {
            // X comes from the alignment and barcode width. Y is the current context position,
            // without the metric top margin.
            var posX = PrinterDriverHelper.GetPositionX(PageSettings, barcodeSize.Width, barcodeElement.Align);
            var hri = barcodeElement.IsHri ? "Y" : "N";

            context.Buffer.AddRange(context.Encoding.GetBytes($"^FO{posX},{context.PosY}" + lineBreak));
            // ^BY sets module width 2, wide-to-narrow ratio 2 and the default height. ^BEN draws
            // EAN-13 in normal orientation with the interpretation line on (Y) or off (N), and
            // never above the code.
            context.Buffer.AddRange(context.Encoding.GetBytes($"^BY2,2,{barcodeSize.Height}" + lineBreak));
            context.Buffer.AddRange(context.Encoding.GetBytes($"^BEN,{barcodeHeight},{hri},N" + lineBreak));
            context.Buffer.AddRange(context.Encoding.GetBytes($"^FH^FD{EscapeForZpl(barcodeElement.Barcode)}" + lineBreak));
            context.Buffer.AddRange(context.Encoding.GetBytes($"^FS{lineBreak}"));
        }

        return metrics;
    }

    protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
    {
        if (ImageHelper == null)
        {
            return ElementMetrics.Empty;
        }

        // The QR image is rendered once, at the width computed from the module size and margin,
        // and then cached. A null image from the helper gives empty metrics. The reported size is
        // the image's own metrics, whether or not it was written.
        if (!context.Cache.IsSet)
        {
            var moduleSize = qrModuleSizes[qrCodeElement.Size];
            var moduleMargin = qrMarginInModules[qrCodeElement.Size];
            var size = ImageHelper.CalcQrCodeSizeWithMargins(qrCodeElement, moduleSize, moduleMargin);
            var image = ImageHelper.CreateQrCodeFromElement(qrCodeElement, size.Width, 0, default(int?));
            context.Cache.Set(image);
        }

        var monoImage = context.Cache.Image;
        if (monoImage == null)
        {
            return ElementMetrics.Empty;
        }

        if (!calculateOnly)
        {
            WriteImage(context, monoImage, PageSettings, lineBreak, qrCodeElement.Align);
        }

        return monoImage.Metrics;
    }

    protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement, bool calculateOnly)
    {
        if (ImageHelper == null)
        {
            return ElementMetrics.Empty;
        }

        // A content width of zero or less returns empty metrics before anything is rendered or
        // cached.
        var (renderSizeMax, _) = ContentAreaSize;
        if (renderSizeMax <= 0)
        {
            return ElementMetrics.Empty;
        }

        if (!context.Cache.IsSet)
        {
            context.Cache.Set(ImageHelper.CreateImageFromElement(imageElement, ContentAreaSize, false));
        }

        var monoImage = context.Cache.Image;
        if (monoImage == null)
        {
            return ElementMetrics.Empty;
        }

        if (!calculateOnly)
        {
            WriteImage(context, monoImage, PageSettings, lineBreak, imageElement.Align);
        }

        return monoImage.Metrics;
    }

    public override void ProcessPagecut(IPrintingLayoutContext context)
    {
        // Ends the current label with ^XZ and opens another with ^XA, so later elements go onto a
        // new label. EndDocument writes the final ^XZ.
        context.Buffer.AddRange(Encoding.ASCII.GetBytes($"^XZ{lineBreak}"));
        context.Buffer.AddRange(Encoding.ASCII.GetBytes($"^XA{lineBreak}"));
    }

    public override void WriteRawCommand(IPrintingLayoutContext context, byte[] data)
    {
        // The raw bytes are appended exactly as given, followed by the "\n" separator.
        WriteRawCommandWithNewLine(context, data, Encoding.ASCII.GetBytes(lineBreak ?? ""));
    }

    public override IEnumerable<IList<byte>> EndDocument(IPrintingLayoutContext context)
    {
        // This is an iterator, so the closing ^XZ is appended only when the result is enumerated.
        // It is skipped when the page holds no printing. The whole document is yielded as a single
        // buffer.
        if (context.HasPrintingOnPage)
        {
            context.Buffer.AddRange(Encoding.ASCII.GetBytes($"^XZ{lineBreak}"));
        }

        yield return context.Buffer;
    }

    public override IEnumerable<IList<byte>> GetTestDocumentAsByteStream(int testKind)
    {
        // Builds a separate label in a fresh context with the same header as StartDocument, then
        // frames the printable area. With the default settings the frame runs from (0,0) to
        // (431,319).
        var testContext = new PrintingLayoutContext();
        var encoding = testContext.Encoding;

        testContext.Buffer.AddRange(encoding.GetBytes("^XA" + lineBreak));
        testContext.Buffer.AddRange(encoding.GetBytes($"^PW{PageSettings.PrintableWidth}" + lineBreak));
        testContext.Buffer.AddRange(encoding.GetBytes($"^LL{PageSettings.PrintableHeight}" + lineBreak));

        if (printOrientation == PrintOrientation.TOP_TO_BOTTOM)
        {
            testContext.Buffer.AddRange(encoding.GetBytes("^PON" + lineBreak));
        }
        else if (printOrientation == PrintOrientation.BOTTOM_TO_TOP)
        {
            testContext.Buffer.AddRange(encoding.GetBytes("^POI" + lineBreak));
        }

        WriteRectangle(testContext, 0, 0, PageSettings.PrintableWidthOrDefault - 1, PageSettings.PrintableHeightOrDefault - 1);

        testContext.Buffer.AddRange(encoding.GetBytes($"^XZ{lineBreak}"));
        yield return testContext.Buffer;
    }

    /// <summary>
    /// Caret, tilde and underscore are written as ^FH hex escapes so field data is not read as ZPL
    /// command or control prefixes.
    /// </summary>
    private static string EscapeForZpl(string input)
    {
        if (input == null)
        {
            // A null input throws instead of printing an empty field.
            throw new ArgumentNullException(nameof(input));
        }

        var result = new StringBuilder();
        foreach (var ch in input)
        {
            // write caret, tilde and underscore as hex escapes
            if (ch == '^' || ch == '~' || ch == '_')
            {
                // Each character is written as an underscore plus two uppercase hex digits, so
                // "A^B_" becomes "A_5EB_5F".
                result.Append('_').Append(((int)ch).ToString("X2"));
            }
            else
            {
                result.Append(ch);
            }
        }

        return result.ToString();
    }

    private static void WriteImage(
        IPrintingLayoutContext context,
        MonoImage image,
        IPrinterPageSettings pageSettings,
        string lineBreak,
        string align)
    {
        // X is aligned by the image width. In ^GFB the binary byte count and the graphic field
        // count both hold bytesPerLine × height, so 25 bytes per row × 200 rows gives 5000 for
        // each.
        var posX = PrinterDriverHelper.GetPositionX(pageSettings, image.Width, align);
        var (imageData, bytesPerLine) = ImageHelper.ImageToByteArray(image);
        context.Buffer.AddRange(context.Encoding.GetBytes($"^FO{posX},{context.PosY}" + lineBreak));
        context.Buffer.AddRange(context.Encoding.GetBytes($"^GFB,{bytesPerLine * image.Height},{bytesPerLine * image.Height},{bytesPerLine}," ));
        // The binary bytes follow the last comma directly, so the line break comes only after
        // them.
        context.Buffer.AddRange(imageData);
        context.Buffer.AddRange(context.Encoding.GetBytes(lineBreak ?? ""));
        context.Buffer.AddRange(context.Encoding.GetBytes($"^FS{lineBreak}"));
    }

    private void WriteRectangle(IPrintingLayoutContext context, int x1, int y1, int x2, int y2)
    {
        // The font name is used as a key into FontsSizesInternal, so it must match one of that
        // dictionary's keys.
        var fontName = TagFont.F0.Name;
        var fontWidth = FontsSizesInternal[fontName].Width;
        var fontHeight = FontsSizesInternal[fontName].Height;

        // TL
        var text = $"({x1},{y1})";
        // Each corner is labeled with its coordinates and inset 5 dots. The right and bottom
        // labels are pulled in by their measured size: "(431,0)" at a 12-dot glyph width is 84
        // wide, so x = 431 − 84 − 5 = 342.
        WriteText(context, text, fontWidth, fontHeight, 5, y1 + 5);

        // TR
        text = $"({x2},{y1})";
        var (textWidth, _) = GetTextSize(text, fontName);
        WriteText(context, text, fontWidth, fontHeight, x2 - textWidth - 5, y1 + 5);

        // BL
        text = $"({x1},{y2})";
        var (_, textHeight) = GetTextSize(text, fontName);
        WriteText(context, text, fontWidth, fontHeight, 5, y2 - textHeight - 5);

        // BR
        text = $"({x2},{y2})";
        (textWidth, textHeight) = GetTextSize(text, fontName);
        WriteText(context, text, fontWidth, fontHeight, x2 - textWidth - 5, y2 - textHeight - 5);

        // The frame is a 1-dot ^GB box with width x2 − x1 and height y2 − y1, placed at (x1, y1).
        context.Buffer.AddRange(context.Encoding.GetBytes($"^FO{x1},{y1}^GB{x2 - x1},{y2 - y1},1,B,0" + lineBreak));
    }

    /// <summary>
    /// Estimates a monospaced size from the ^A glyph size, without the gaps between glyphs: width
    /// is glyph width × character count and height is one glyph. An unknown font key throws.
    /// </summary>
    public (int Width, int Height) GetTextSize(string text, string font)
    {
        var width = FontsSizesInternal[font].Width * text.Length;
        var height = FontsSizesInternal[font].Height;
        return (width, height);
    }

    private void WriteText(
        IPrintingLayoutContext context,
        string text,
        int fontWidth,
        int fontHeight,
        int posX,
        int posY)
    {
        // Emits the same font, origin and ^FH field sequence as ProcessText, at an absolute
        // position and without reverse or underline.
        context.Buffer.AddRange(context.Encoding.GetBytes($"^AAN,{fontHeight},{fontWidth}" + lineBreak));
        context.Buffer.AddRange(context.Encoding.GetBytes($"^FO{posX},{posY}" + lineBreak));
        context.Buffer.AddRange(context.Encoding.GetBytes($"^FH^FD{EscapeForZpl(text)}{lineBreak}"));
        context.Buffer.AddRange(context.Encoding.GetBytes($"^FS{lineBreak}"));
    }

    #endregion implementation of PrinterDriver
}
