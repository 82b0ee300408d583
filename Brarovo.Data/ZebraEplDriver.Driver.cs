using System;
using System.Collections.Generic;
using System.Globalization;
using Brarovo.Common.Agent.Drivers.PrinterDrivers;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A label printer spoken to in EPL2, laid out as the TSPL label printers are: every element at
    /// its own position on the label (N clears the label, A text, B barcode, GW a picture, P prints).
    /// </summary>
    public partial class ZebraEplDriver
    {
        private const string LineBreak = "\n";

        /// <summary>The gap EPL2's resident fonts leave between characters, in dots.</summary>
        private const int InterCharSpace = 2;

        /// <summary>EPL2's code page selection (I8,p2,001) for the code pages the printer holds.</summary>
        [Transient]
        private static readonly Dictionary<string, string> CodepagesToCommandMapping = new Dictionary<string, string>
        {
            { "437", "49 38 2C 30 2C 30 30 31" },
            { "850", "49 38 2C 31 2C 30 30 31" },
            { "852", "49 38 2C 32 2C 30 30 31" },
            { "860", "49 38 2C 33 2C 30 30 31" },
            { "863", "49 38 2C 34 2C 30 30 31" },
            { "865", "49 38 2C 35 2C 30 30 31" },
            { "857", "49 38 2C 36 2C 30 30 31" },
            { "861", "49 38 2C 37 2C 30 30 31" },
            { "862", "49 38 2C 38 2C 30 30 31" },
            { "855", "49 38 2C 39 2C 30 30 31" },
            { "866", "49 38 2C 31 30 2C 30 30 31" },
            { "737", "49 38 2C 31 31 2C 30 30 31" },
            { "1252", "49 38 2C 41 2C 30 30 31" },
            { "1250", "49 38 2C 42 2C 30 30 31" },
            { "1251", "49 38 2C 43 2C 30 30 31" },
            { "1253", "49 38 2C 44 2C 30 30 31" },
            { "1254", "49 38 2C 45 2C 30 30 31" },
            { "1255", "49 38 2C 46 2C 30 30 31" },
        };

        /// <summary>The resident font (1 to 5) each markup font prints in.</summary>
        [Transient]
        private static readonly Dictionary<string, char> FontsEsc = new Dictionary<string, char>
        {
            { "f0", '1' },
            { "f1", '3' },
            { "f2", '4' },
        };

        /// <summary>The glyph sizes of those fonts at 203 dpi, in dots.</summary>
        [Transient]
        private static readonly Dictionary<string, ElementMetrics> FontsSizesInternal = new Dictionary<string, ElementMetrics>
        {
            { "f0", new ElementMetrics(8, 12) },
            { "f1", new ElementMetrics(12, 20) },
            { "f2", new ElementMetrics(14, 24) },
        };

        [Transient]
        private static readonly Dictionary<string, byte> QrModuleSizes = new Dictionary<string, byte>
        {
            { "tiny", 3 },
            { "small", 4 },
            { "normal", 6 },
            { "large", 8 },
            { "extralarge", 10 },
        };

        /// <summary>54 x 40 mm at 203 dpi, as the ZPL driver's label.</summary>
        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(
            printableWidth: 432, printableHeight: 320, dpi: 203, marginLeft: 0, marginRight: 0, marginTop: 0, marginBottom: 0);

        private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();

        public override string Name => Properties.Resources.ZebraEplDriverName;

        public override string Description => Properties.Resources.ZebraEplDriverDescription;

        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Binary;

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => true;

        public override int? EffectiveWidthInDots => PageSettings.PrintableWidth;

        public override int? EffectiveHeightInDots => PageSettings.PrintableHeight;

        public override int? EffectiveMarginTopInDots => PageSettings.MarginTop;

        public override int? EffectiveDpi => PageSettings.Dpi;

        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping => CodepagesToCommandMapping;

        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => FontsSizesInternal;

        public override IPrinterPageSettings GetDefaultPageSettings() => DefaultPageSettings;

        /// <summary>Characters a line holds in each font: the content width over the glyph width and its gap.</summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            var contentWidth = ContentAreaSize.Item1;
            font0Width = contentWidth / (FontsSizes["f0"].Width + InterCharSpace);
            font1Width = contentWidth / (FontsSizes["f1"].Width + InterCharSpace);
            font2Width = contentWidth / (FontsSizes["f2"].Width + InterCharSpace);
        }

        /// <summary>Clears the image buffer and sets the label width.</summary>
        public override void StartDocument(IPrintingLayoutContext context)
        {
            WriteCommand(context, "N");
            WriteCommand(context, "q" + PageSettings.PrintableWidthOrDefault.ToString(CultureInfo.InvariantCulture));
        }

        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, bool calculateOnly)
        {
            if (!context.Cache.IsSet)
            {
                var fontSize = FontsSizesInternal[textElement.FontId];
                var topMargin = context.PosY <= PageSettings.MarginTop ? PageSettings.MarginTop - context.PosY : 1;
                var width = textElement.Text.Trim().Length * (fontSize.Width + InterCharSpace);
                context.Cache.Set(new ElementMetrics(width, fontSize.Height, 0, 0, topMargin, 1));
            }

            var metrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                // A x,y,rotation,font,h-mult,v-mult,N|R (R prints white on black),"data"
                WriteCommand(context, string.Format(CultureInfo.InvariantCulture, "A{0},{1},0,{2},1,1,{3},\"{4}\"",
                    PageSettings.MarginLeft, context.PosY + metrics.MarginTop, FontsEsc[textElement.FontId],
                    textElement.IsReverse ? 'R' : 'N', Escape(textElement.Text)));
            }

            return metrics;
        }

        /// <summary>Reserves the height of the lines; a label printer places the next element below them.</summary>
        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly)
        {
            if (linesCount == 0)
                return ElementMetrics.Empty;

            if (!context.Cache.IsSet)
            {
                var lineSize = FontsSizesInternal["f0"];
                context.Cache.Set(new ElementMetrics(lineSize.Width, lineSize.Height * linesCount));
            }

            return context.Cache.Metrics;
        }

        protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly)
        {
            if (ImageHelper == null)
                return ElementMetrics.Empty;

            if (!context.Cache.IsSet)
                context.Cache.Set(ImageHelper.CalcEan13BarcodeSize(barcodeElement, 2).AddMarginsVert(3, 3));

            var metrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                // B x,y,rotation,E30 (EAN-13),narrow,wide,bar height,B|N (digits under the bars or not),"data";
                // the digits take the f1 height of the reserved area.
                var barHeight = barcodeElement.IsHri ? metrics.Height - 1 - FontsSizesInternal["f1"].Height : metrics.Height - 1;
                WriteCommand(context, string.Format(CultureInfo.InvariantCulture, "B{0},{1},0,E30,2,2,{2},{3},\"{4}\"",
                    PrinterDriverHelper.GetPositionX(PageSettings, metrics.Width, barcodeElement.Align), context.PosY + 3,
                    barHeight, barcodeElement.IsHri ? 'B' : 'N', Escape(barcodeElement.Barcode)));
            }

            return metrics;
        }

        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
        {
            if (ImageHelper == null)
                return ElementMetrics.Empty;

            if (!context.Cache.IsSet)
            {
                var moduleSize = QrModuleSizes[qrCodeElement.Size];
                var size = ImageHelper.CalcQrCodeSizeWithMargins(qrCodeElement, moduleSize, 1);
                context.Cache.Set(ImageHelper.CreateQrCodeFromElement(qrCodeElement, size.Width));
            }

            var image = context.Cache.Image;
            if (image == null)
                return ElementMetrics.Empty;

            if (!calculateOnly)
                WriteImage(context, image, qrCodeElement.Align);

            return image.Metrics;
        }

        protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement, bool calculateOnly)
        {
            var contentAreaSize = PrinterDriverHelper.CalculateContentAreaSize(PageSettings);
            if (contentAreaSize.contentWidth <= 0)
                return ElementMetrics.Empty;

            if (!context.Cache.IsSet)
                context.Cache.Set(ImageHelper.CreateImageFromElement(imageElement, contentAreaSize));

            var image = context.Cache.Image;
            if (image == null)
                return ElementMetrics.Empty;

            if (!calculateOnly)
                WriteImage(context, image, imageElement.Align);

            return image.Metrics;
        }

        /// <summary>Prints the label and clears the buffer for the next one.</summary>
        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            WriteCommand(context, "P1");
            WriteCommand(context, "N");
        }

        public override void WriteRawCommand(IPrintingLayoutContext context, byte[] data)
        {
            WriteRawCommandWithNewLine(context, data, context.Encoding.GetBytes(LineBreak));
        }

        /// <summary>Prints the last label unless nothing was placed on it.</summary>
        public override IEnumerable<IList<byte>> EndDocument(IPrintingLayoutContext context)
        {
            if (context.HasPrintingOnPage)
                WriteCommand(context, "P1");
            yield return context.Buffer;
        }

        /// <summary>A frame round the printable area (X box draw) with each corner's coordinates in it.</summary>
        public override IEnumerable<IList<byte>> GetTestDocumentAsByteStream(int testKind)
        {
            var context = new PrintingLayoutContext();
            var right = PageSettings.PrintableWidthOrDefault - 1;
            var bottom = PageSettings.PrintableHeightOrDefault - 1;
            var font = FontsSizesInternal["f0"];
            WriteCommand(context, "N");
            WriteCommand(context, "q" + (right + 1).ToString(CultureInfo.InvariantCulture));
            foreach (var (x, y) in new[] { (0, 0), (right, 0), (0, bottom), (right, bottom) })
            {
                var text = string.Format(CultureInfo.InvariantCulture, "({0},{1})", x, y);
                var textX = x == 0 ? 5 : x - text.Length * (font.Width + InterCharSpace) - 5;
                var textY = y == 0 ? 5 : y - font.Height - 5;
                WriteCommand(context, string.Format(CultureInfo.InvariantCulture, "A{0},{1},0,{2},1,1,N,\"{3}\"", textX, textY, FontsEsc["f0"], text));
            }

            WriteCommand(context, string.Format(CultureInfo.InvariantCulture, "X0,0,1,{0},{1}", right, bottom));
            WriteCommand(context, "P1");
            yield return context.Buffer;
        }

        /// <summary>GW x,y,bytes a row,rows then the dots, a bit 0 for black.</summary>
        private void WriteImage(IPrintingLayoutContext context, MonoImage image, string align)
        {
            var (data, bytesPerRow) = ImageHelper.ImageToByteArray(image, invertColors: true);
            var header = string.Format(CultureInfo.InvariantCulture, "GW{0},{1},{2},{3},",
                PrinterDriverHelper.GetPositionX(PageSettings, image.Width, align), context.PosY, bytesPerRow, image.Height);
            context.Buffer.AddRange(context.Encoding.GetBytes(header));
            context.Buffer.AddRange(data);
            context.Buffer.AddRange(context.Encoding.GetBytes(LineBreak));
        }

        private static void WriteCommand(IPrintingLayoutContext context, string command)
        {
            context.Buffer.AddRange(context.Encoding.GetBytes(command + LineBreak));
        }

        /// <summary>EPL2 data strings take a quote as \" and a backslash as \\.</summary>
        private static string Escape(string source)
        {
            return source.TrimEnd(' ', '\t').Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
