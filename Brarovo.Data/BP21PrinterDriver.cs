/*
 * Drives a label printer through PortWriterDriver. It hands almost all layout and command output
 * to static helpers on TsplPrinterDriver and passes a line feed as the line terminator. Each
 * Process method receives calculateOnly, so one call both computes element metrics and, when
 * calculateOnly is false, appends bytes to the context buffer. A document starts with
 * StartDocument, takes elements and page cuts, and ends with EndDocument, which returns a sequence
 * of byte lists. Geometry comes from PageSettings, and GetDefaultPageSettings supplies the static
 * DefaultPageSettings.
 */
namespace Brarovo.Data
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text;
    using Common.CodeAnnotations;

    using Framework.Common;
    using Framework.Common.Print;
    using Framework.Common.Print.VirtualTape.Drivers;
    using Framework.Data;
    using Framework.Common.Print.VirtualTape.ParsedElements;
    using Framework.Common.Print.VirtualTape.Encoders;

    using Properties;

    [DataClass("BP21PrinterDriver")]
    public class BP21PrinterDriver : PortWriterDriver
    {
        /// <summary>
        /// This terminator is appended to the commands built here and passed to every
        /// TsplPrinterDriver helper. BP41PrinterDriver uses "\r\n" instead.
        /// </summary>
        private const string LineBreak = "\n";

        /// <summary>
        /// A single static instance shared by all BP21 drivers and returned by
        /// GetDefaultPageSettings.
        /// </summary>
        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(
            312,
            184,
            203,
            1,
            1,
            0,
            0);

        /// <summary>
        /// Keyed by code page number. Each value is a hex-byte string for that page, exposed
        /// through DefaultCodePageCommandMapping. Unlike BP41PrinterDriver, this driver keeps its
        /// own table instead of reusing TsplPrinterDriver.CodepagesToCommandMapping.
        /// </summary>
        [Transient]
        private static readonly Dictionary<string, string> CodepagesToCommandMapping = new Dictionary<string, string>
        {
            { "437", "43 4F 44 45 50 41 47 45 20 34 33 37" },
            { "850", "43 4F 44 45 50 41 47 45 20 38 35 30" },
            { "852", "43 4F 44 45 50 41 47 45 20 38 35 32" },
            { "860", "43 4F 44 45 50 41 47 45 20 38 36 30" },
            { "863", "43 4F 44 45 50 41 47 45 20 38 36 33" },
            { "865", "43 4F 44 45 50 41 47 45 20 38 36 35" },
            { "866", "43 4F 44 45 50 41 47 45 20 38 36 36" },
            { "858", "43 4F 44 45 50 41 47 45 20 38 35 38" },
            { "747", "43 4F 44 45 50 41 47 45 20 37 34 37" },
            { "864", "43 4F 44 45 50 41 47 45 20 38 36 34" },
            { "1001", "43 4F 44 45 50 41 47 45 20 31 30 30 31" },
            { "1251", "43 4F 44 45 50 41 47 45 20 31 32 35 31" },
            { "1252", "43 4F 44 45 50 41 47 45 20 31 32 35 32" },
            { "1257", "43 4F 44 45 50 41 47 45 20 31 32 35 37" },
        };

        public override string Name
        {
            get { return Resources.BP21DriverName; }
        }

        public override string Description
        {
            get { return Resources.BP21DriverDescription; }
        }

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            // Each font width is how many cells of that font fit across the content area, found by
            // integer division. Example: a 576-dot area gives 72 with an 8-dot cell and 48 with a
            // 12-dot cell, and any leftover dot columns are dropped.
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

        /// <summary>
        /// These Effective values read straight from the current PageSettings, so they follow any
        /// change to it.
        /// </summary>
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

        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping
        {
            get { return CodepagesToCommandMapping; }
        }

        /// <summary>
        /// Returns TsplPrinterDriver's dictionary itself. The keys "f0", "f1" and "f2" used in this
        /// class must exist there, or the indexer throws KeyNotFoundException.
        /// </summary>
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
            // Writes only a CLS line with the line break, encoded with the context encoding.
            // Unlike BP41PrinterDriver, no SIZE line is sent first.
            context.Buffer.AddRange(context.Encoding.GetBytes(string.Format("CLS{0}", LineBreak)));
        }

        protected override ElementMetrics ProcessText(
            IPrintingLayoutContext context,
            TextElement textElement,
            bool calculateOnly)
        {
            // Text layout, including how calculateOnly is honored, is done entirely by the shared
            // helper, using this driver's page settings and line break.
            return TsplPrinterDriver.ProcessText(context, textElement, PageSettings, LineBreak, calculateOnly);
        }

        public override ElementMetrics ProcessFeedLines(
            IPrintingLayoutContext context,
            int linesCount,
            bool calculateOnly)
        {
            // Zero lines gives empty metrics and writes nothing.
            if (linesCount == 0)
            {
                return ElementMetrics.Empty;
            }

            // The first call that finds the context cache empty stores metrics there: the f0
            // width, and the f0 height times that call's linesCount. While the cache stays set,
            // later calls reuse those metrics. Example: an f0 height of 24 with 3 lines stores a
            // height of 72.
            if (!context.Cache.IsSet)
            {
                var basicLineMetrics = TsplPrinterDriver.FontsSizesInternal["f0"];
                context.Cache.Set(new ElementMetrics(basicLineMetrics.Width, basicLineMetrics.Height * linesCount));
            }

            var lineMetrics = context.Cache.Metrics;

            // Bytes are appended only when printing; in calculate-only mode the metrics come back
            // without touching the buffer. linesCount is cast to one byte, so it must fit in 0 to
            // 255.
            if (!calculateOnly)
            {
                context.Buffer.AddRange(
                    new byte[]
                    {
                        0x1B, 0x64, // ESC d n
                        (byte)linesCount
                    });
            }

            return lineMetrics;
        }

        protected override ElementMetrics ProcessBarcode(
            IPrintingLayoutContext context,
            BarcodeElement barcodeElement,
            bool calculateOnly)
        {
            // Barcodes, QR codes and images follow one pattern: the helper receives PageSettings
            // and LineBreak and uses calculateOnly to decide whether to write.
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
            // Page cuts and raw commands are written by the shared helpers, which are given this
            // driver's LineBreak.
            TsplPrinterDriver.ProcessPagecut(context, LineBreak);
        }

        public override void WriteRawCommand(IPrintingLayoutContext context, byte[] data)
        {
            TsplPrinterDriver.WriteRawCommand(context, data, LineBreak);
        }

        public override IEnumerable<IList<byte>> EndDocument(IPrintingLayoutContext context)
        {
            // Passes false as the helper's third argument; BP41PrinterDriver passes true here.
            return TsplPrinterDriver.EndDocument(context, LineBreak, false);
        }

        public override IEnumerable<IList<byte>> GetTestDocumentAsByteStream(int testKind)
        {
            // The test document is built from the current PageSettings, not from
            // DefaultPageSettings.
            return TsplPrinterDriver.GetTestDocumentAsByteStream(PageSettings, testKind, LineBreak);
        }
    }
}
