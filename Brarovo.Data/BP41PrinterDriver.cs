/*
 * Drives another label printer through PortWriterDriver. It shares TsplPrinterDriver's code page
 * table, font metrics and static layout helpers, and passes a carriage return plus line feed as
 * the line terminator. StartDocument opens each document with a SIZE line and a CLS line. The
 * Process methods measure elements and, when calculateOnly is false, emit commands through the
 * helpers. EndDocument closes the document. ProcessFeedLines only measures and never writes.
 */
namespace Brarovo.Data
{
    using System.Collections.Generic;
    using System.ComponentModel;

    using Common.CodeAnnotations;
    using Framework.Common;
    using Framework.Common.Print;
    using Framework.Common.Print.VirtualTape.Drivers;
    using Framework.Data;
    using Framework.Common.Print.VirtualTape.ParsedElements;
    using Framework.Common.Print.VirtualTape.Encoders;

    using Properties;

    [DataClass("BP41PrinterDriver")]
    public class BP41PrinterDriver : PortWriterDriver
    {
        /// <summary>
        /// Passed to every TsplPrinterDriver helper and appended to both lines that StartDocument
        /// builds.
        /// </summary>
        private const string LineBreak = "\r\n";

        /// <summary>
        /// A shared static default returned by GetDefaultPageSettings. This constructor call takes
        /// nine values, two more than the BP21PrinterDriver one.
        /// </summary>
        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(
            432,
            320,
            57,
            39,
            203,
            1,
            1,
            0,
            0);

        public override string Name
        {
            get { return Resources.BP41DriverName; }
        }

        public override string Description
        {
            get { return Resources.BP41DriverDescription; }
        }

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            // Integer division, as in BP21PrinterDriver: a 400-dot content area with a 12-dot cell
            // gives 33, and the remaining 4 dots are dropped.
            var contentWidthInDots = ContentAreaSize.Item1;
            font0Width = contentWidthInDots / TsplPrinterDriver.FontsSizesInternal["f0"].Width;
            font1Width = contentWidthInDots / TsplPrinterDriver.FontsSizesInternal["f1"].Width;
            font2Width = contentWidthInDots / TsplPrinterDriver.FontsSizesInternal["f2"].Width;
        }

        public override MarkupEncodingType MarkupEncodingType
        {
            get { return MarkupEncodingType.NoLatinStringMarkup; }
        }

        public override bool CanPrintBarcode
        {
            get { return true; }
        }

        public override bool CanPrintQrCode
        {
            get { return true; }
        }

        public override bool CanPrintLogo
        {
            get { return false; }
        }

        public override bool CanPrintImage
        {
            get { return true; }
        }

        public override int? EffectiveWidthInDots
        {
            get { return PageSettings.PrintableWidth; }
        }

        public override int? EffectiveHeightInDots
        {
            get { return PageSettings.PrintableHeight; }
        }

        public override int? EffectiveMarginTopInDots
        {
            get { return PageSettings.MarginTop; }
        }

        public override int? EffectiveDpi
        {
            get { return PageSettings.Dpi; }
        }

        /// <summary>
        /// Reuses TsplPrinterDriver's code page table and font dictionary by reference, so entries
        /// there apply to this driver too.
        /// </summary>
        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping
        {
            get { return TsplPrinterDriver.CodepagesToCommandMapping; }
        }

        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes
        {
            get { return TsplPrinterDriver.FontsSizesInternal; }
        }

        public override IPrinterPageSettings GetDefaultPageSettings()
        {
            return DefaultPageSettings;
        }

        public override void StartDocument(IPrintingLayoutContext context)
        {
            // Width and height in millimetres come from the page settings, and a missing value
            // becomes 0 through GetValueOrDefault. Example: values 58 and 40 give "SIZE 58 mm, 40
            // mm" followed by CR LF.
            context.Buffer.AddRange(context.Encoding.GetBytes(
                string.Format("SIZE {0} mm, {1} mm{2}", PageSettings.PrintableWidthInMm.GetValueOrDefault(), PageSettings.PrintableHeightInMm.GetValueOrDefault(), LineBreak)));
            // The CLS line is written after the SIZE line, and both go through the context
            // encoding.
            context.Buffer.AddRange(context.Encoding.GetBytes(string.Format("CLS{0}", LineBreak)));
        }

        protected override ElementMetrics ProcessText(
            IPrintingLayoutContext context,
            TextElement textElement,
            bool calculateOnly)
        {
            return TsplPrinterDriver.ProcessText(context, textElement, PageSettings, LineBreak, calculateOnly);
        }

        public override ElementMetrics ProcessFeedLines(
            IPrintingLayoutContext context,
            int linesCount,
            bool calculateOnly)
        {
            // Zero lines returns empty metrics.
            if (linesCount == 0)
            {
                return ElementMetrics.Empty;
            }

            // Unlike BP21PrinterDriver, this writes no bytes and uses no cache; the metrics are
            // recomputed on every call. The result is the full content width by the f0 height
            // times linesCount. Example: a 24-dot line height with 2 lines gives 48.
            var basicLineMetrics = TsplPrinterDriver.FontsSizesInternal["f0"];
            return new ElementMetrics(PageSettings.ContentWidth, basicLineMetrics.Height * linesCount);
        }

        protected override ElementMetrics ProcessBarcode(
            IPrintingLayoutContext context,
            BarcodeElement barcodeElement,
            bool calculateOnly)
        {
            // Barcodes, QR codes and images all go to the shared helpers with PageSettings and
            // LineBreak, and those helpers honor calculateOnly.
            return TsplPrinterDriver.ProcessBarcode(context, barcodeElement, PageSettings, LineBreak, calculateOnly);
        }

        protected override ElementMetrics ProcessQrCode(
            IPrintingLayoutContext context,
            QrCodeElement qrCodeElement,
            bool calculateOnly)
        {
            return TsplPrinterDriver.ProcessQrCode(context, qrCodeElement, PageSettings, LineBreak, calculateOnly);
        }

        protected override ElementMetrics ProcessImage(
            IPrintingLayoutContext context,
            ImageElement imageElement,
            bool calculateOnly)
        {
            return TsplPrinterDriver.ProcessImage(context, imageElement, PageSettings, LineBreak, calculateOnly);
        }

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            TsplPrinterDriver.ProcessPagecut(context, LineBreak);
        }

        public override void WriteRawCommand(IPrintingLayoutContext context, byte[] data)
        {
            TsplPrinterDriver.WriteRawCommand(context, data, LineBreak);
        }

        public override IEnumerable<IList<byte>> EndDocument(IPrintingLayoutContext context)
        {
            // Passes true as the helper's third argument; BP21PrinterDriver passes false here.
            return TsplPrinterDriver.EndDocument(context, LineBreak, true);
        }

        public override IEnumerable<IList<byte>> GetTestDocumentAsByteStream(int testKind)
        {
            // The test document is built from the current PageSettings and this driver's CR LF
            // terminator.
            return TsplPrinterDriver.GetTestDocumentAsByteStream(PageSettings, testKind, LineBreak);
        }
    }
}
