/*
 * Port-writer driver for a printer that prints text through font escapes and renders barcodes, QR
 * codes and images as monochrome bitmaps, which PrintImage sends in bands of eight dot rows. Every
 * element method caches its metrics or image in context.Cache on the first call, so the measuring
 * pass (calculateOnly true) and the writing pass share one result. Only the writing pass appends
 * bytes to context.Buffer. Image-based elements return empty metrics when no image helper is
 * registered or no image is produced, and otherwise add StandardMarginBottom below the graphic.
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
    [DataClass("SP298Driver")]
    public class SP298Driver : PortWriterDriver
    {
        #region Associations and maps

        /// <summary>
        /// Uses the inherited empty mapping, so this driver supplies no default code-page commands.
        /// </summary>
        [Transient] public override Dictionary<string, string> DefaultCodePageCommandMapping => EmptyCodePageMapping;

        [Transient] public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

        private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();

        #endregion

        #region Transient fields

        [Transient] private readonly Dictionary<string, byte[]> fontsEsc = new Dictionary<string, byte[]>
        {
            {"f0", new byte[] {0x1B, 0x4D, 0x14}},
            {"f1", new byte[] {0x1B, 0x3A, 0x14}},
            {"f2", new byte[] {0x1B, 0x50, 0x0E}}
        };

        /// <summary>
        /// All three fonts have height 7 and StandardMarginBottom as their bottom margin; feeds and
        /// image sizing use f0's HeightWithMargins as the line pitch.
        /// </summary>
        [Transient] private readonly Dictionary<string, ElementMetrics> fontsSizes = new Dictionary<string, ElementMetrics>()
        {
            {"f0", new ElementMetrics(10, 7, 0, 0, 0, StandardMarginBottom)},
            {"f1", new ElementMetrics(18, 7, 0, 0, 0, StandardMarginBottom)},
            {"f2", new ElementMetrics(24, 7, 0, 0, 0, StandardMarginBottom)}
        };

        [Transient] private readonly FontAttributesEsc fontAttributesEsc = new FontAttributesEsc(
            new byte[] {0x1B, 0x45},
            new byte[] {0x1B, 0x46},
            null, //не поддерживается
            null, //не поддерживается
            new byte[] {0x1B, 0x34},
            new byte[] {0x1B, 0x35},
            new byte[] {0x1B, 0x2d, 0x01},
            new byte[] {0x1B, 0x2d, 0x00}
        );

        /// <summary>
        /// These values go straight to the QR image helper, and ProcessQrCode reads them through
        /// the indexer, so an unlisted size name throws KeyNotFoundException rather than falling
        /// back as in SMxxxDriver.
        /// </summary>
        [Transient] private readonly Dictionary<string, byte> qrSizes = new Dictionary<string, byte>
        {
            {"tiny", 100},
            {"small", 120},
            {"normal", 140},
            {"large", 150},
            {"extralarge", 160}
        };
        #endregion

        #region Implementation of IPrinterDriver

        public override string Name => Resources.SP298DriverName;

        public override string Description => Resources.SP298DriverDescription;

        /// <summary>
        /// The per-font widths are set after the base call; wider fonts get fewer characters per
        /// line (42, 23, 17).
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            font0Width = 42;
            font1Width = 23;
            font2Width = 17;
        }

        #endregion

        #region Overrides of PrinterDriver

        [Transient] public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.EscToStgGraphStgEsc;

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => true;

        public override bool CanPrintImage => true;

        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(208, 20, 0);
        public override IPrinterPageSettings GetDefaultPageSettings()
        {
            return DefaultPageSettings;
        }

        public override PrinterSupportedRawCommands GetSupportedRawCommands()
        {
            return SPxxxDriver.SPxxxSupportedRawCommands;
        }

        public override void StartDocument(IPrintingLayoutContext context)
        {
            context.Buffer.AddRange(new byte[] {0x1B, 0x40});
        }

        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement,
            bool calculateOnly)
        {
            return ProcessText(context, textElement, fontsEsc, fontsSizes, fontAttributesEsc, calculateOnly);
        }

        #region Standard Margin

        /// <summary> Величина отступа для обычных элементов </summary>
        [Transient]
        private const int StandardMarginBottom = 5;
        #endregion

        protected override ElementMetrics ProcessBarcode(
            IPrintingLayoutContext context,
            BarcodeElement barcodeElement,
            bool calculateOnly)
        {
            if (ImageHelper == null) return ElementMetrics.Empty;

            // The barcode image is generated once at the printable width and cached for the second
            // pass.
            if (!context.Cache.IsSet)
                context.Cache.Set(ImageHelper.CreateBarcodeImageFromElement(barcodeElement,
                    PageSettings.PrintableWidth, 1));

            var image = context.Cache.Image;
            // If the helper produced no image, the method returns empty metrics and writes
            // nothing.
            if (image == null) return ElementMetrics.Empty;

            if (!calculateOnly)
                PrintImage(context.Buffer, image);

            return image.Metrics.AddMarginBottom(StandardMarginBottom);
        }

        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement,
            bool calculateOnly)
        {
            if (ImageHelper == null) return ElementMetrics.Empty;

            if (!context.Cache.IsSet)
                context.Cache.Set(ImageHelper.CreateQrCodeFromElement(qrCodeElement, qrSizes[qrCodeElement.Size], 0,
                    PageSettings.PrintableWidth));

            var image = context.Cache.Image;
            if (image == null) return ElementMetrics.Empty;

            if (!calculateOnly)
                PrintImage(context.Buffer, image);

            return image.Metrics.AddMarginBottom(StandardMarginBottom);
        }


        protected override ElementMetrics ProcessImage(
            IPrintingLayoutContext context,
            ImageElement imageElement,
            bool calculateOnly)
        {
            if (ImageHelper == null) return ElementMetrics.Empty;

            if (!context.Cache.IsSet)
            {
                // Remaining height is the page's lines after the top margin, times the f0 line
                // pitch, minus the current Y position; for example, 40 lines, 2 margin lines, a
                // pitch of 12 and PosY 100 give 38*12-100 = 356.
                var blanksBelowPage = (PageSettings.LinesOnPage - PageSettings.MarginTopInLines) *
                                      fontsSizes["f0"].HeightWithMargins - context.PosY;

                // The printable width, or its default, and that remaining height are passed to the
                // helper as one size tuple.
                context.Cache.Set(ImageHelper.CreateImageFromElement(imageElement,
                    ( PageSettings.PrintableWidthOrDefault, blanksBelowPage), true));
            }

            var image = context.Cache.Image;
            if (image == null) return ElementMetrics.Empty;

            if (!calculateOnly)
                PrintImage(context.Buffer, image);

            return image.Metrics.AddMarginBottom(StandardMarginBottom);
        }

        #endregion

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            context.Buffer.AddRange(new byte[] {0x1E, 0x1E, 0x1E, 0x1B, 0x0C, 0x03});
        }

        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount,
            bool  calculateOnly)
        {
            // A zero line count returns empty metrics and writes nothing, before the cache is
            // touched.
            if (linesCount == 0)
                return ElementMetrics.Empty;

            if (!context.Cache.IsSet)
            {
                var metrics = fontsSizes["f0"];
                // Height is the f0 line pitch times the count; for example, 3 lines with a
                // HeightWithMargins of 12 give 36.
                context.Cache.Set(new ElementMetrics(metrics.Width, metrics.HeightWithMargins * linesCount));
            }

            var cachedMetrics = context.Cache.Metrics;

            if (!calculateOnly)
                context.Buffer.AddRange(new byte[] {0x1B, 0x61, (byte)linesCount});
            return cachedMetrics;
        }

        private void PrintImage(IList<byte> buffer, MonoImage image)
        {
            //получаем по 8 пикселей каждую строку и сдвигаем остаток если ширина не кратна 8
            var data = new byte[image.Width + 4];
            var feedBytes = new byte[] { 0x1B, 0x4A, 0x08 };
            
            // Bands run from 0 to Height/8 inclusive; a height of 20 gives bands 0, 1 and 2,
            // covering rows 0 to 23, and rows below the image stay blank.
            for (var y = 0; y <= image.Height / 8; y++) //пробег по высоте: каждая строка кратна 8
            {
                var offsetY = y * 8;
                data[0] = 0x1B;
                data[1] = 0x4B;

                // The header carries the width as low and high byte; for example, width 300 gives
                // 44 and 1.
                data[2] = (byte)(image.Width % 256); //высчитываем размер строки из байтов
                data[3] = (byte)(image.Width / 256);

                for (var x = 0; x < image.Width; x++) // пробег по ширине (каждый бит строки)
                {
                    data[4 + x] = 85;
                    var val = 0;

                    // The band's top row is the most significant bit: row offsetY+z sets bit 7-z,
                    // so a black pixel only in the band's first row gives 128.
                    for (var z = 0; z < 8; z++) //пробег по каждым 8 пикселям строки - шейдим битами
                        if ((offsetY + z < image.Height) && image.IsBlackAt(x, offsetY + z))
                            val += 1 << (7 - z);
                    data[4 + x] = (byte)val;
                }
                

                buffer.AddRange(data);
                // The fixed three-byte sequence follows every band, including the last.
                buffer.AddRange(feedBytes);
            }
        }
    }
}
