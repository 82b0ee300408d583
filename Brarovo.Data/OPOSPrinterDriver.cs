/*
 * Implements an OPOS printer driver that emits UTF-16 markup. Text goes through the base text
 * routine with this driver's per-font escape bytes and fixed font metrics, and barcodes and QR
 * codes become markup tags with cached metrics. A page cut appends a fixed byte sequence, while
 * logo and feed-line requests return empty metrics and emit nothing. There is no dot-based page
 * geometry. Each Process method takes calculateOnly: metrics are returned either way, but bytes go
 * to context.Buffer only when it is false.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;


namespace Brarovo.Data
{
    [DataClass("OPOSPrinterDriver")]
    public class OPOSPrinterDriver : PrinterDriver
    {
        /// <summary>
        /// Stored column widths with defaults 19, 24 and 48; the public Font*Width overrides below
        /// read them in reverse order.
        /// </summary>
        [HasDefaultValue]
        private int oposFont0Width = 19;
        [HasDefaultValue]
        private int oposFont1Width = 24;
        [HasDefaultValue]
        private int oposFont2Width = 48;

        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping => Utf16CodePageMapping;

        /// <summary>
        /// Per-font byte sequences keyed f0 to f2, handed to the base text routine; the f2 entry is
        /// two sequences back to back.
        /// </summary>
        [Transient]
        private readonly Dictionary<string, byte[]> fontsEsc = new Dictionary
            <string, byte[]>
        {
            {"f0", new byte[] {0x1b, 0x7c, 0x31, 0x43}},
            {"f1", new byte[] {0x1b, 0x7c, 0x34, 0x43}},
            {"f2", new byte[] {0x1b, 0x7c, 0x33, 0x68, 0x43, 0x1b, 0x7c, 0x32, 0x76, 0x43}}
        };

        /// <summary>
        /// Static, so one metrics table is shared by every instance; the f2 entry doubles both
        /// numbers of f0 and f1.
        /// </summary>
        [Transient]
        private static readonly Dictionary<string, ElementMetrics> fontsSizes =
            new Dictionary
            <string, ElementMetrics>
            {
                {"f0", new ElementMetrics(12, 24)},
                {"f1", new ElementMetrics(12, 24)},
                {"f2", new ElementMetrics(24, 48)},
            };

        /// <summary>
        /// A single shared page-settings instance built from null and zero arguments, returned by
        /// GetDefaultPageSettings.
        /// </summary>
        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(null, null, null, 0, 0, 0, 0);

        public int OposFont0Width
        {
            get { return oposFont0Width; }
            set { oposFont0Width = value; }
        }

        public int OposFont1Width
        {
            get { return oposFont1Width; }
            set { oposFont1Width = value; }
        }

        public int OposFont2Width
        {
            get { return oposFont2Width; }
            set { oposFont2Width = value; }
        }

        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

        public override string AgentModel => "OPOSPrinterDriver";

        public override string Name => Resources.OPOSPrinterDriverOPOSPrinter;

        public override string Description => Resources.OPOSPrinterDriverOPOSPrinter;

        /// <summary>
        /// Font0Width reads OposFont2Width and Font2Width reads OposFont0Width, so with the
        /// defaults Font0Width is 48, Font1Width 24 and Font2Width 19.
        /// </summary>
        public override int Font0Width => OposFont2Width;

        public override int Font1Width => OposFont1Width;

        public override int Font2Width => OposFont0Width;

        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Utf16;

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => true;

        public override bool CanPrintImage => true;

        /// <summary>
        /// Null geometry: this driver gives no width, height, top margin or DPI in dots.
        /// </summary>
        public override int? EffectiveWidthInDots => null;
        public override int? EffectiveHeightInDots => null;
        public override int? EffectiveMarginTopInDots => null;
        public override int? EffectiveDpi => null;

        /// <summary>
        /// Resolved from the DI container on every access, so ProcessBarcode may resolve it more
        /// than once per call.
        /// </summary>
        private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();

        public override IPrinterPageSettings GetDefaultPageSettings() => DefaultPageSettings;

        /// <summary>
        /// Emits nothing at document start.
        /// </summary>
        public override void StartDocument(IPrintingLayoutContext context)
        {
        }

        /// <summary>
        /// Delegates to the base overload, passing this driver's escape and size tables and null
        /// for the fifth argument.
        /// </summary>
        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, bool calculateOnly) =>
            ProcessText(context, textElement, fontsEsc, fontsSizes, null, calculateOnly);

        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly) => ElementMetrics.Empty;

        protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly)
        {
            // Without an image helper the barcode gets empty metrics and no bytes are written.
            if (ImageHelper == null)
                return ElementMetrics.Empty;
            // Metrics are computed once per cache slot as an EAN-13 size including human-readable
            // text; later calls, including the writing pass, reuse them.
            if (!context.Cache.IsSet)
                context.Cache.Set(ImageHelper.CalcEan13BarcodeSizeWithHri(barcodeElement, 2, 3));
            var elementMetrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                // The barcode value is interpolated into the tag as is, then encoded with the
                // context encoding before being appended.
                var content = $"<barcode data=\"{barcodeElement.Barcode}\"/>";
                context.Buffer.AddRange(context.Encoding.GetBytes(content));
            }
            return elementMetrics;
        }

        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
        {
            // QR metrics are a fixed 100 by 100 regardless of content, stored in the cache on
            // first use.
            if (!context.Cache.IsSet)
                context.Cache.Set(new ElementMetrics(100, 100));
            var qrCodeMetrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                string content = $"<qrcode data=\"{qrCodeElement.QrCode}\"/>";
                context.Buffer.AddRange(context.Encoding.GetBytes(content));
            }
            return qrCodeMetrics;
        }

        protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement, bool calculateOnly) => ElementMetrics.Empty;

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            // Appends the same fixed byte sequence on every cut; no metrics are returned or
            // cached.
            context.Buffer.AddRange(new byte[] {0x1b, 0x7c, 0x30, 0x66, 0x50});
        }
    }
}
