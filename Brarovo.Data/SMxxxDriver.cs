/*
 * Turns parsed print elements into printer command bytes for one family of port-connected
 * printers. Text and barcodes go through base-class helpers fed with this class's font escape and
 * metric tables. QR codes are built by ProcessQrCodeSm, and line feeds reuse another driver's
 * static routine with the f0 metrics. Each Process method takes calculateOnly: when it is set,
 * only metrics are computed and cached in context.Cache; otherwise bytes are also appended to
 * context.Buffer. StartDocument puts a fixed two-byte prefix into the buffer.
 */
using System.Collections.Generic;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SMxxxDriver")]
    public class SMxxxDriver : PortWriterDriver
    {
        #region Associations and maps

        /// <summary>
        /// Code-page keys map to command strings written as space-separated hex bytes; the table is
        /// static and shared by every instance.
        /// </summary>
        [Transient] public override Dictionary<string, string> DefaultCodePageCommandMapping => CodepagesToCommandMapping;

        [Transient] public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

        /// <summary>
        /// The helper is resolved from the DI container on each access rather than stored, and
        /// ProcessQrCodeSm treats a null result as nothing to print.
        /// </summary>
        private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();

        #endregion

        #region Transient fields

        /// <summary>
        /// The keys f0 to f2 parallel those in fontsSizes; barcodes and line feeds read the f0
        /// entry of both tables directly, so removing f0 makes them throw KeyNotFoundException.
        /// </summary>
        [Transient] private readonly Dictionary<string, byte[]> fontsEsc = new Dictionary<string, byte[]>
        {
            {"f0", new byte[] {0x1B, 0x21, 0x00}},
            {"f1", new byte[] {0x1B, 0x21, 0x00}},
            {"f2", new byte[] {0x1B, 0x21, 0x38}}
        };

        /// <summary>
        /// f2 doubles both values of f0 and f1, which matches InitPrintParams giving f2 half as
        /// many characters per line (24 against 48).
        /// </summary>
        [Transient] private readonly Dictionary<string, ElementMetrics> fontsSizes = new Dictionary<string, ElementMetrics>
        {
            {"f0", new ElementMetrics(12, 24)},
            {"f1", new ElementMetrics(12, 24)},
            {"f2", new ElementMetrics(24, 48)}
        };

        [Transient] private readonly byte[] barcodeBeginEsc = new byte[] {0x1D, 0x6b, 0x02};
        /// <summary>
        /// A one-element array is a single zero byte, handed to the base barcode helper along with
        /// barcodeBeginEsc.
        /// </summary>
        [Transient] private readonly byte[] barcodeEndEsc = new byte[1];

        /// <summary>
        /// Size names map to module sizes 4 to 8; ProcessQrCodeSm falls back to "normal" (6) when a
        /// name is not listed.
        /// </summary>
        [Transient] private readonly Dictionary<string, byte> qrModuleSizes = new Dictionary<string, byte>
        {
            {"tiny", 4},
            {"small", 5},
            {"normal", 6},
            {"large", 7},
            {"extralarge", 8}
        };


        #endregion

        #region Implementation of IPrinterDriver

        public override string Name
        {
            get { return Resources.SMxxxDriverName; }
        }

        public override string Description
        {
            get { return Resources.SMxxxDriverDescription; }
        }

        /// <summary>
        /// The per-font widths are set after the base call, so these values replace anything the
        /// base assigned.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            font0Width = 48;
            font1Width = 48;
            font2Width = 24;
        }

        #endregion

        #region Overrides of PrinterDriver

        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.EscToStgEsc;

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => true;

        public override bool CanPrintImage => false;

        public override IPrinterPageSettings GetDefaultPageSettings()
        {
            return PrinterPageSettings.Default;
        }

        public override void StartDocument(IPrintingLayoutContext context)
        {
            context.Buffer.AddRange(new byte[] {0x1B, 0x40});
        }

        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement,
            bool calculateOnly)
        {
            // Passes null for font attributes, where SP298Driver passes an attribute escape table.
            return ProcessText(context, textElement, fontsEsc, fontsSizes, null, calculateOnly);
        }

        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount,
            bool calculateOnly)
        {
            return EpsonT88Driver.ProcessFeedLines(context, PageSettings, linesCount, fontsSizes["f0"], calculateOnly);
        }

        protected override ElementMetrics ProcessBarcode(
            IPrintingLayoutContext context,
            BarcodeElement barcodeElement,
            bool calculateOnly)
        {
            return ProcessBarcode(context, barcodeElement, fontsEsc["f0"], (byte) fontsSizes["f0"].Height,
                barcodeBeginEsc, barcodeEndEsc, calculateOnly);
        }

        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context,
            QrCodeElement qrCodeElement, bool calculateOnly)
        {
            return ProcessQrCodeSm(context, qrCodeElement, qrModuleSizes, CorrectionMapLMQH, calculateOnly);
        }

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            context.Buffer.Add(0x0A);
        }

        protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement,
            bool calculateOnly)
        {
            // Logo size is never measured: the first call caches the content width with a fixed
            // height of 100, and later calls reuse that value.
            if (!context.Cache.IsSet)
                context.Cache.Set(new ElementMetrics(PageSettings.ContentWidth, 100));
            var metrics = context.Cache.Metrics;
            // The logo id goes through Convert.ToByte, which throws if the id cannot be converted
            // or does not fit in a byte.
            if (!calculateOnly)
                context.Buffer.AddRange(new byte[]
                {
                    0x1B, 0x66, System.Convert.ToByte(logoElement.LogoId), 12
                });
            return metrics;
        }

        #endregion

        #region Private methods

        private static ElementMetrics ProcessQrCodeSm(IPrintingLayoutContext context, QrCodeElement qrCodeElement,
            Dictionary<string, byte> moduleSizeMap,
            Dictionary<string, char> correctionMap, bool calculateOnly)
        {
            // With no image helper, nothing is measured or written and empty metrics are returned.
            if (ImageHelper == null)
                return ElementMetrics.Empty;

            byte moduleSize;
            // An unknown size falls back to the "normal" entry, and the method throws only if that
            // key is also missing; a null size makes TryGetValue throw ArgumentNullException.
            if (!moduleSizeMap.TryGetValue(qrCodeElement.Size, out moduleSize)
                && !moduleSizeMap.TryGetValue("normal", out moduleSize))
                throw new System.ArgumentOutOfRangeException(nameof(qrCodeElement));

            // Size is computed once from the module size and cached, so the writing pass returns
            // the same metrics as the measuring pass.
            if (!context.Cache.IsSet)
                context.Cache.Set(ImageHelper.CalcQrCodeSize(qrCodeElement, moduleSize));

            if (!calculateOnly)
            {
                char correctionLevel;
                // Correction is resolved only when writing, with "medium" as the fallback, so a
                // bad correction name fails only on the writing pass.
                if (!correctionMap.TryGetValue(qrCodeElement.Correction, out correctionLevel)
                    && !correctionMap.TryGetValue("medium", out correctionLevel))
                    throw new System.ArgumentOutOfRangeException(nameof(qrCodeElement));

                // The length field is the string's character count plus 3, not the encoded byte
                // count; for example, 300 characters gives 303, which splits into low byte 47 and
                // high byte 1.
                var length = qrCodeElement.QrCode.Length + 3;

                var dataLengthLow = (byte) length;
                var dataLengthHigh = (byte) (length >> 8);
                context.Buffer.AddRange(new byte[]
                {
                    0x1B, 0x61, AlignsEsc012[qrCodeElement.Align], // выравнивание
                    0x1D, 0x5A, 0x02, // модель qr-кода 2
                    0x1B, 0x5A, 0x00, // способ кодирования: 0
                    (byte)correctionLevel, // уровень коррекции
                     moduleSize, // размер точки по модулю 4..8
                    dataLengthLow, dataLengthHigh
                });
                context.Buffer.AddRange(context.Encoding.GetBytes(qrCodeElement.QrCode));
                context.Buffer.AddRange(new byte[] {0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 0x30});
                // Alignment is set back to left after a QR code with any other alignment, so the
                // output that follows is not affected.
                if (qrCodeElement.Align != "left")
                    context.Buffer.AddRange(new byte[] { 0x1B, 0x61, AlignsEsc012["left"] });
            }

            return context.Cache.Metrics;
        }

        #endregion

        /// <summary>
        /// Each value is the same two-byte prefix followed by one byte that rises by one per entry
        /// in table order.
        /// </summary>
        [Transient] private static readonly Dictionary<string, string> CodepagesToCommandMapping = new Dictionary<string, string>
        {
            {"437", "1B 74 00"},
            {"301", "1B 74 01"},
            {"858", "1B 74 02"},
            {"860", "1B 74 03"},
            {"863", "1B 74 04"},
            {"865", "1B 74 05"},
            {"852", "1B 74 06"},
            {"861", "1B 74 07"},
            {"866", "1B 74 08"},
            {"855", "1B 74 09"},
            {"857", "1B 74 0A"},
            {"862", "1B 74 0B"},
            {"864", "1B 74 0C"},
            {"737", "1B 74 0D"},
            {"772", "1B 74 0E"},
            {"774", "1B 74 0F"},
            {"874", "1B 74 10"},
            {"1252", "1B 74 11"},
        };
    }
}
