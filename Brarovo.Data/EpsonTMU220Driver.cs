/*
 * Turns parsed receipt elements into printer command bytes for one Epson model and appends them to
 * the layout context's buffer. Text goes through the base routine with this driver's font tables.
 * Logos, the code page mapping and raw commands come from EpsonT88Driver. Barcode and image
 * handlers fill context.Cache on the first call and append bytes only when calculateOnly is false,
 * so a measuring call and a printing call on one context share one computation. QR codes and line
 * feeds produce no bytes and empty metrics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using JetBrains.Annotations;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.ContextBoundCache;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер для EPSON TM-U220
    /// </summary>
    [DataClass("EpsonTMU220Driver")]
    public class EpsonTMU220Driver : PortWriterDriver
    {
        /// <summary>
        /// Resolved from the container on every access rather than stored; the barcode and image
        /// handlers take a null result as nothing to print and return empty metrics.
        /// </summary>
        private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();

        /// <inheritdoc />
        public override string Name
        {
            get { return "Epson TM-U220"; }
        }

        /// <inheritdoc />
        public override string Description
        {
            get { return Resources.EpsonTMU220DriverDescription; }
        }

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
                { "f0", new ElementMetrics(9, 9) },
                { "f1", new ElementMetrics(9, 18) },
                { "f2", new ElementMetrics(18, 18) }
            };

        /// <inheritdoc />
        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

        /// <inheritdoc />
        /// <remarks>
        /// Данные шрифты поддерживает данный драйвер. Их управляющие последовательвности для ESC/POS.
        /// </remarks>
        [Transient]
        private readonly Dictionary<string, byte[]> fontsEsc =
            new Dictionary<string, byte[]>
            {
                { "f0", new byte[] { 0x1B, 0x21, 0x00 } },
                { "f1", new byte[] { 0x1B, 0x21, 0x10 } },
                { "f2", new byte[] { 0x1B, 0x21, 0x30 } }
            };
        
        /// <inheritdoc />
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // Characters per line for each font: f1 keeps f0's 30, while f2 gets half, since its
            // glyphs in fontsSizes are twice as wide (18 against 9).
            font0Width = 30;
            font1Width = 30;
            font2Width = 15;
        }

        #endregion

        #region Drawing

        /// <inheritdoc />
        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(printableWidth: 160, printableHeight: null, dpi: null, marginLeft: 0, marginRight: 0, marginTop: 0, marginBottom: 0);

        #endregion

        #region Markup source language

        /// <inheritdoc />
        [Transient]
        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Markup;

        #endregion

        /// <inheritdoc />
        public override bool CanPrintBarcode => true;

        /// <inheritdoc />
        public override bool CanPrintQrCode => false;

        /// <inheritdoc />
        public override bool CanPrintLogo => true;

        /// <inheritdoc />
        public override bool CanPrintImage => true;

        /// <inheritdoc />
        [Transient]
        public override PrinterSupportedRawCommands GetSupportedRawCommands() => EpsonT88Driver.EpsonT88SupportedRawCommands;

        /// <inheritdoc />
        public override IPrinterPageSettings GetDefaultPageSettings() => DefaultPageSettings;

        /// <inheritdoc />
        public override void StartDocument(IPrintingLayoutContext context)
        {
            // Written before any element; its last three bytes equal the f0 entry of fontsEsc, so
            // every document starts in font f0.
            context.Buffer.AddRange(new byte[] { 0x1B, 0x40, 0x1B, 0x21, 0x00 });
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
            // Feed requests write nothing and take no space in the layout.
            return ElementMetrics.Empty;
        }

        #endregion

        #region Barcode processing

        /// <inheritdoc />
        protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly)
        {
            // The f0 height, 9 here, is passed so the helper can size the barcode together with
            // its human-readable line.
            return ProcessBarcode(context, barcodeElement, fontsSizes["f0"].Height, calculateOnly);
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

        #endregion

        /// <inheritdoc />
        protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement, bool calculateOnly)
        {
            if (ImageHelper == null)
            {
                return ElementMetrics.Empty;
            }

            // The image is rendered only on the first call for this context; a later printing call
            // reuses the cached image instead of rendering again.
            if (!context.Cache.IsSet)
            {
                context.Cache.Set(ImageHelper.CreateImageFromElement(imageElement, (PageSettings.PrintableWidthOrDefault, null), true));
            }

            var image = context.Cache.Image;
            if (image == null)
            {
                return ElementMetrics.Empty;
            }

            if (!calculateOnly)
            {
                PrintImage(context.Buffer, image);
            }

            return image.Metrics;
        }

        /// <inheritdoc />
        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            // Code page 936 gets its own end-of-page sequence and every other code page shares the
            // second one; only the context encoding decides.
            if (context.Encoding.CodePage == 936)
            {
                context.Buffer.AddRange(new byte[] {0x1B, 0x64, 0x03});
            }
            else
            {
                context.Buffer.AddRange(new byte[] {0x1D, 0x56, 0x42, 0x00});
            }
        }

        /// <summary>
        /// Отправляет блок штрихкода на устройство.
        /// </summary>
        /// <param name="context">Контекст буферизации.</param>
        /// <param name="barcodeElement">Данные штрихкода.</param>
        /// <param name="font0Height">Высота шрифта.</param>
        /// <param name="calculateOnly">Рассчитывать только габариты, без реальной отгрузки.</param>
        /// <returns>Габариты распечатанного участка.</returns>
        public static ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, int font0Height, bool calculateOnly)
        {
            if (ImageHelper == null)
            {
                return ElementMetrics.Empty;
            }

            // Metrics come from the EAN-13 sizing helper once per context and are reused on later
            // calls.
            if (!context.Cache.IsSet)
            {
                context.Cache.Set(ImageHelper.CalcEan13BarcodeSizeWithHri(barcodeElement, font0Height));
            }

            var metrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                // Counts the bytes that follow n2 and n1: the six parameter bytes k, 0x02, m, m1,
                // m2, b plus one per barcode character. A 13-digit code gives 19, so n2 = 0 and n1
                // = 19. This assumes the encoding yields one byte per character.
                int length = barcodeElement.Barcode.Length + 6;
                byte n2 = (byte)(length >> 8);
                byte n1 = (byte)length;

                byte k = 0;
                byte m = 0;
                byte m1 = 0x7F;
                byte m2 = 0x7F;
                byte b = 0;

                if (barcodeElement.Barcode.Length == 12)
                    b |= 0x01;

                // Exactly one of 0x04 or 0x02 is added, so b ends as 0x02 to 0x05; a 12-digit code
                // with IsHri gives 0x05.
                if (barcodeElement.IsHri)
                {
                    b |= 0x04;
                }
                else
                {
                    b |= 0x02;
                }

                // Starts with the same three bytes as the f0 entry of fontsEsc, so the barcode
                // always follows an f0 selection whatever font came before.
                context.Buffer.AddRange(new byte[] {0x1B, 0x21, 0x00, 0x1B, 0x28, 0x42, n2, n1, k, 0x02, m, m1, m2, b});
                context.Buffer.AddRange(context.Encoding.GetBytes(barcodeElement.Barcode));
            }

            return metrics;
        }

        /// <summary>
        /// Sends the monochrome image as bands of 8 pixel rows. Each band has a 5-byte header with
        /// the width split into low and high bytes, then one byte per column, then a 3-byte
        /// trailer.
        /// </summary>
        private void PrintImage(IList<byte> buffer, MonoImage image)
        {
            // One buffer serves every band; every byte from index 5 on is rewritten for each band,
            // so nothing from the previous band remains.
            var page1 = new byte[image.Width + 5];
            var dotsPerLine = new byte[] {0x1b, 0x4a, 8};

            // Runs Height / 8 + 1 times. A height of 20 gives bands at rows 0, 8 and 16, and the
            // last one covers only rows 16 to 19. A height of 16 gives three bands, and the third
            // is all white.
            for (int i = 0; i <= image.Height / 8; i++)
            {
                int offset = i * 8;
                var width = (byte)image.Width;
                var widthHigh = (byte)(image.Width >> 8);

                page1[0] = 0x1B;
                page1[1] = 0x2A;
                page1[2] = 0x00;
                page1[3] = width;
                page1[4] = widthHigh;

                for (int j = 0; j < image.Width; j++)
                {
                    page1[j + 5] = 0x55;
                    int value = 0;
                    for (int b = 0; b < 8; b++)
                    {
                        // Row offset + b sets bit 7 - b, so the band's top row is the most
                        // significant bit, and rows past the image height stay 0. Black at rows 0
                        // and 2 gives 0x80 + 0x20 = 0xA0.
                        if (offset + b < image.Height && image.IsBlackAt(j, offset + b))
                            value += 1 << (7-b);
                    }
                    page1[j + 5] = (byte)value;
                }

                buffer.AddRange(page1);
                buffer.AddRange(dotsPerLine);
            }
        }
    }
}
