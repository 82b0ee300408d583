/*
 * Turns parsed receipt elements into printer command bytes for another Epson model, using larger
 * fonts, ESC/POS markup input and a real line-feed handler. Text goes through the base routine
 * with this driver's font tables. Barcodes reuse EpsonTMU220Driver.ProcessBarcode with this
 * model's f0 height. Logos, the code page mapping and raw commands come from EpsonT88Driver. Feed
 * metrics are cached in context.Cache on the first call, and bytes are appended only when
 * calculateOnly is false. QR codes produce nothing, and images are reported as unsupported.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.ContextBoundCache;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер для EPSON TM-U295
    /// </summary>
    [DataClass("EpsonTMU295Driver")]
    public class EpsonTMU295Driver : PortWriterDriver
    {
        #region Default device-bound settings (easy to override)

        /// <inheritdoc />
        /// <remarks>
        /// Этот драйвер поддерживет следующие страницы кодировки (и соответствующие им команды Esc/POS).
        /// </remarks>
        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping => EpsonT88Driver.CodePagesToCommandMapping;

        #endregion

        #region Constant device-bound settings

        /// <summary>
        /// Шрифты (нумирация с 0!) и их размеры (ширина и высота в символах)
        /// </summary>
        [Transient]
        private static readonly Dictionary<string, ElementMetrics> fontsSizes =
            new Dictionary<string, ElementMetrics>
            {
                { "f0", new ElementMetrics(12, 24) },
                { "f1", new ElementMetrics(16, 32) },
                { "f2", new ElementMetrics(24, 48) }
            };

        /// <inheritdoc />
        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

        /// <inheritdoc />
        public override string Name
        {
            get { return "Epson TM-U295"; }
        }

        /// <inheritdoc />
        public override string Description
        {
            get { return Resources.EpsonTMU295DriverDescription; }
        }

        /// <inheritdoc />
        /// <remarks>
        /// Данные шрифты поддерживает данный драйвер. Их управляющие последовательвности для ESC/POS.
        /// </remarks>
        [Transient]
        private readonly Dictionary<string, byte[]> fontsEsc =
            new Dictionary<string, byte[]>
            {
                { "f0", new byte[] { 0x1B, 0x21, 0x00 } },
                { "f1", new byte[] { 0x1B, 0x21, 0x31 } },
                { "f2", new byte[] { 0x1B, 0x21, 0x32 } }
            };
      
        /// <inheritdoc />
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            // Base setup runs first; the per-font line widths below then replace whatever it set.
            base.InitPrintParams(settings, baseWidth);

            // Characters per line drop as the glyphs widen: 35, 21 and 14 for f0, f1 and f2.
            font0Width = 35;
            font1Width = 21;
            font2Width = 14;
        }

        #endregion

        #region Drawing

        /// <inheritdoc />
        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(20, 20, PrintOrientation.DEFAULT);

        #endregion

        #region Markup source language

        /// <inheritdoc />
        [Transient]
        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Escpos;

        #endregion

        /// <inheritdoc />
        public override bool CanPrintBarcode => true;

        /// <inheritdoc />
        public override bool CanPrintQrCode => true;

        /// <inheritdoc />
        public override bool CanPrintLogo => true;

        /// <inheritdoc />
        public override bool CanPrintImage => false;

        /// <inheritdoc />
        public override IPrinterPageSettings GetDefaultPageSettings() => DefaultPageSettings;

        /// <inheritdoc />
        [Transient]
        public override PrinterSupportedRawCommands GetSupportedRawCommands() => EpsonT88Driver.EpsonT88SupportedRawCommands;

        /// <inheritdoc />
        public override void StartDocument(IPrintingLayoutContext context)
        {
            // Starts with the same five bytes as the TM-U220 driver, ending in the f0 font
            // command, and then adds four bytes for this model.
            context.Buffer.AddRange(new byte[] { 0x1B, 0x40, 0x1B, 0x21, 0x00, 0x1b, 0x63, 0x34, 0x30 });
        }

        #region Text processing

        /// <inheritdoc />
        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, bool calculateOnly)
        {
            return ProcessText(context, textElement, fontsEsc, fontsSizes, null, calculateOnly);
        }

        /// <inheritdoc />
        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly)
        {
            // A zero count writes nothing, takes no space and leaves the cache unset.
            if (linesCount == 0)
            {
                return ElementMetrics.Empty;
            }

            ElementMetrics metrics;
            // The size is computed on the first call for this context and reused afterwards, so
            // measuring and printing calls agree.
            if (!context.Cache.IsSet)
            {
                var font1Metrics = fontsSizes["f0"];
                // Gives the width of one f0 character and the height of linesCount f0 lines; 3
                // lines give 12 by 72.
                context.Cache.Set(new ElementMetrics(font1Metrics.Width, font1Metrics.Height * linesCount));
            }
            metrics = context.Cache.Metrics;

            if (!calculateOnly)
            {
                // The count is cast to a byte, so only its low 8 bits are sent; 300 becomes 44.
                context.Buffer.AddRange(new byte[] { 0x1B, 0x64, (byte)linesCount });
            }

            return metrics;
        }

        #endregion

        #region Barcode processing

        /// <inheritdoc />
        protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly)
        {
            // Reuses the TM-U220 barcode routine unchanged and passes this model's f0 height of 24
            // for the human-readable line.
            return EpsonTMU220Driver.ProcessBarcode(context, barcodeElement, fontsSizes["f0"].Height, calculateOnly);
        }

        #endregion

        #region Qr-code processing

        /// <inheritdoc />
        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
        {
            // not supported
            return ElementMetrics.Empty;
        }

        #endregion

        #region Logo processing

        /// <inheritdoc />
        protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement, bool calculateOnly)
        {
            return EpsonT88Driver.ProcessLogo(context, logoElement, PageSettings, calculateOnly);
        }

        /// <inheritdoc />
        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            // Unlike the TM-U220 driver, this one sends the same end-of-page sequence for every
            // code page.
            context.Buffer.AddRange(new byte[] {0x1D, 0x56, 0x42, 0x00});
        }

        #endregion
    }
}
