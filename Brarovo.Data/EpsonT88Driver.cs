using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.Diagnostics;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EpsonT88Driver")]
    public class EpsonT88Driver : PortWriterDriver
    {
        [NotNull]
        [Transient]
        public static readonly Dictionary<string, string> CodePagesToCommandMapping = new Dictionary<string, string>
        {
            // see "Epson TM-T88V Technical Reference Guide rev C" page 230-232
            { "437", "1B 74 00" },
            { "720", "1B 74 20" },
            { "737", "1B 74 0E" },
            { "775", "1B 74 21" },
            { "850", "1B 74 02" },
            { "852", "1B 74 12" },
            { "855", "1B 74 22" },
            { "857", "1B 74 0D" },
            { "858", "1B 74 13" },
            { "860", "1B 74 03" },
            { "861", "1B 74 23" },
            { "862", "1B 74 24" },
            { "863", "1B 74 04" },
            { "864", "1B 74 25" },
            { "865", "1B 74 05" },
            { "866", "1B 74 11" },
            { "869", "1B 74 26" },
            { "936", "1C 26" },
            { "1098", "1B 74 29" },
            { "1118", "1B 74 2A" },
            { "1119", "1B 74 2B" },
            { "1125", "1B 74 2C" },
            { "1250", "1B 74 2D" },
            { "1251", "1B 74 2E" },
            { "1252", "1B 74 10" },
            { "1253", "1B 74 2F" },
            { "1254", "1B 74 30" },
            { "1255", "1B 74 31" },
            { "1256", "1B 74 32" },
            { "1257", "1B 74 33" },
            { "1258", "1B 74 34" }
        };

        [NotNull]
        [Transient]
        public static readonly FontAttributesEsc FontAttributesEsc = new FontAttributesEsc(
            boldSet: new byte[] { 0x1B, 0x45, 0x01 },
            boldCancel: new byte[] { 0x1B, 0x45, 0x00 },
            italicSet: null,
            italicCancel: null,
            reverseSet: new byte[] { 0x1D, 0x42, 0x01 },
            reverseCancel: new byte[] { 0x1D, 0x42, 0x00 },
            underlineSet: new byte[] { 0x1B, 0x2D, 0x01 },
            underlineCancel: new byte[] { 0x1B, 0x2D, 0x00 }
            );

        [NotNull]
        private static IImageHelper ImageHelper =>
            Brarovo.Framework.Common.DependencyInjection.DiHelper.Container.Resolve<IImageHelper>();

        [NotNull]
        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings =
            new PrinterPageSettings(printableWidth: 576, printableHeight: null, dpi: null, marginLeft: 0, marginRight: 0, marginTop: 0, marginBottom: 0);

        [NotNull]
#if JETBRAINS_ANNOTATIONS
        [ItemNotNull]
#endif
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        [Transient]
        private readonly Dictionary<string, byte[]> fontsEsc = new Dictionary<string, byte[]>
        {
            {"f0", new byte[] {0x1B, 0x21, 0x00} },
            {"f1", new byte[] {0x1B, 0x21, 0x31} },
            {"f2", new byte[] {0x1B, 0x21, 0x30} }
        };

        [NotNull]
#if JETBRAINS_ANNOTATIONS
        [ItemNotNull]
#endif

        [Transient]
        public static PrinterSupportedRawCommands EpsonT88SupportedRawCommands =
            new PrinterSupportedRawCommands(
                null,
                null,
                null,
                null,
                new List<PrinterRawCommandOption>
                {
                    new PrinterRawCommandOption("1B 70 00 7F 7F", Properties.Resources.PrinterExternalPort0, true),
                    new PrinterRawCommandOption("1B 70 01 7F 7F", Properties.Resources.PrinterExternalPort1, false),
                    new PrinterRawCommandOption("07", Properties.Resources.InternalBeeper, false)
                },
                new List<PrinterRawCommandOption>
                {
                    new PrinterRawCommandOption("1B 70 00 7F 7F", Properties.Resources.PrinterExternalPort0, true),
                    new PrinterRawCommandOption("1B 70 01 7F 7F", Properties.Resources.PrinterExternalPort1, false)
                });

        [NotNull]
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        [Transient]
        private readonly Dictionary<string, ElementMetrics> fontsSizes = new Dictionary<string, ElementMetrics>
        {
            {"f0", new ElementMetrics(12, 24)},
            {"f1", new ElementMetrics(16, 32)},
            {"f2", new ElementMetrics(24, 48)}
        };

        [NotNull]
        [Transient]
        private readonly byte[] barcodeBeginEsc = new byte[] { 0x1D, 0x6B, 0x43, 0x0D };

        [Transient]
        private readonly byte[] barcodeEndEsc;

        [NotNull] [Transient] private readonly Dictionary<string, byte> qrModuleSizes = new Dictionary<string, byte>
        {
            { "tiny", 2 },
            { "small", 3 },
            { "normal", 5 },
            { "large", 7},
            { "extralarge", 8}
        };

        /// <inheritdoc />
        [Transient]
        public override string Name => "Epson TM-T88";

        /// <inheritdoc />
        [Transient]
        public override string Description => Properties.Resources.EpsonT88DriverDescription;

        /// <inheritdoc />
        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping => CodePagesToCommandMapping;

        /// <inheritdoc />
        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

        /// <inheritdoc />
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            font0Width = 42;
            font1Width = 28;
            font2Width = 21;
        }

        /// <inheritdoc />
        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Jcp;

        /// <inheritdoc />
        public override bool CanPrintBarcode => true;

        /// <inheritdoc />
        public override bool CanPrintQrCode => true;

        /// <inheritdoc />
        public override bool CanPrintLogo => true;

        /// <inheritdoc />
        public override bool CanPrintImage => true;

        /// <inheritdoc />
        public override PrinterSupportedRawCommands GetSupportedRawCommands()
        {
            return EpsonT88SupportedRawCommands;
        }

        /// <inheritdoc />
        public override IPrinterPageSettings GetDefaultPageSettings()
        {
            return DefaultPageSettings;
        }

        /// <inheritdoc />
        public override void StartDocument(IPrintingLayoutContext context)
        {
            context.Buffer.AddRange(new byte[] { 0x1B, 0x40, 0x1B, 0x21, 0x00 });
        }

        /// <inheritdoc />
        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement,
            bool calculateOnly)
        {
            return ProcessText(context, textElement, fontsEsc, fontsSizes, FontAttributesEsc, calculateOnly);
        }

        /// <inheritdoc />
        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount,
            bool calculateOnly)
        {
            return ProcessFeedLines(context, PageSettings, linesCount, fontsSizes["f0"], calculateOnly);
        }

        /// <inheritdoc />
        protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement,
            bool calculateOnly)
        {
            return ProcessBarcode(context, barcodeElement, fontsEsc["f0"], (byte) fontsSizes["f0"].Height, barcodeBeginEsc, barcodeEndEsc, calculateOnly);
        }

        /// <inheritdoc />
        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement,
            bool calculateOnly)
        {
            return ProcessQrCode(context, qrCodeElement, qrModuleSizes, CorrectionMapLMQH, calculateOnly);
        }

        /// <inheritdoc />
        protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement,
            bool calculateOnly)
        {
            return ProcessLogo(context, logoElement, PageSettings, calculateOnly);
        }

        /// <inheritdoc />
        protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement,
            bool calculateOnly)
        {
            if (ImageHelper == null)
                return ElementMetrics.Empty;

            if (!context.Cache.IsSet)
            {
                var options = (PageSettings.PrintableWidthOrDefault, (int?) null);
                context.Cache.Set(ImageHelper.CreateImageFromElement(imageElement, options, true));
            }

            var monochrome = context.Cache.Image;
            if (monochrome == null)
                return ElementMetrics.Empty;

            if (!calculateOnly)
            {
                var (data, newLength) = ImageHelper.ImageToByteArray(monochrome, invertColors: false);
                var lengthLow = (byte) newLength;
                var lengthHigh = (byte) (newLength >> 8);
                var heightLow = (byte) monochrome.Height;
                var heightHigh = (byte) (monochrome.Height >> 8);
                context.Buffer.AddRange(new byte[] {0x1D, 0x76, 0x30, 0, lengthLow, lengthHigh, heightLow, heightHigh});
                context.Buffer.AddRange(data);
            }

            return monochrome.Metrics;
        }

        /// <inheritdoc />
        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            context.Buffer.AddRange(new byte[] { 0x1D, 0x56, 0x42, 0x00 });
        }

        /// <summary>
        /// Processes feed lines
        /// </summary>
        /// <param name="context">Print layout context</param>
        /// <param name="pageSettings">Page settings</param>
        /// <param name="linesCount">Feed lines count</param>
        /// <param name="fontSize">Font size</param>
        /// <param name="calculateOnly">Pass true to prevent modification of buffer and context</param>
        /// <returns>Element metrics</returns>
        [NotNull]
        public static ElementMetrics ProcessFeedLines([NotNull] IPrintingLayoutContext context,
            [NotNull] IPrinterPageSettings pageSettings, int linesCount, [NotNull] ElementMetrics fontSize,
            bool calculateOnly)
        {
            if (linesCount == 0)
                return ElementMetrics.Empty;

            if (!context.Cache.IsSet)
                context.Cache.Set(new ElementMetrics(pageSettings.ContentWidth, fontSize.Height * linesCount));

            var metrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                context.Buffer.AddRange(new byte[] { 0x1B, 0x64, (byte) linesCount });
            }

            return metrics;
        }

        /// <summary>
        /// Processes logo
        /// </summary>
        /// <param name="context">Print layout context</param>
        /// <param name="logoElement">Logo element</param>
        /// <param name="pageSettings">Page settings</param>
        /// <param name="calculateOnly">Pass true to prevent modification of buffer and context</param>
        /// <returns>Element metrics</returns>
        [NotNull]
        public static ElementMetrics ProcessLogo([NotNull] IPrintingLayoutContext context, 
            [NotNull] LogoElement logoElement, [NotNull] IPrinterPageSettings pageSettings, bool calculateOnly)
        {
            if (!context.Cache.IsSet)
                context.Cache.Set(new ElementMetrics(pageSettings.ContentWidth, 100));

            var metrics = context.Cache.Metrics;
            if (!calculateOnly)
                context.Buffer.AddRange(new byte[] {0x1c, 0x70, Convert.ToByte(logoElement.LogoId), 0x0});

            return metrics;
        }
    }
}
