/*
 * Turns print layout elements into a text command stream with absolute dot coordinates and appends
 * it to the context buffer. Each Process method works in two modes: measuring only, or measuring
 * and writing the command. An element's metrics are computed once and kept in context.Cache, so
 * both modes report the same size. StartDocument writes a calibration command; ProcessPagecut
 * writes a print-and-cut command followed by a new calibration. EndDocument closes a page that has
 * content and yields the whole buffer as one chunk. Per-font dot sizes drive both the
 * characters-per-line values and the vertical advance of text and feed lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Brarovo.Common.Agent.Drivers.PrinterDrivers;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер для ПОССЕНТЕР
    /// </summary>
    [DataClass("ZenlarexDriver")]
    public class ZenlarexDriver : PortWriterDriver
    {
        #region properties

        /// <inheritdoc />
        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping => CodepagesToCommandMapping;

        /// <summary>
        /// Static and shared by every instance, and returned as DefaultCodePageCommandMapping, so a
        /// change to it affects every driver of this type. A code page with no key here has no
        /// command.
        /// </summary>
        [Transient]
        public static readonly Dictionary<string, string> CodepagesToCommandMapping = new Dictionary<string, string> //<codePage, command>
        {
            #region pc - PC CODE PAGES

            {"437", "43 53 30 2C 30"},
            {"737", "43 53 30 2C 39"},
            {"775", "43 53 30 2C 32 30"},
            {"850", "43 53 30 2C 31"},
            {"852", "43 53 30 2C 32"},
            {"855", "43 53 30 2C 31 33"},
            {"857", "43 53 30 2C 38"},
            {"858", "43 53 30 2C 32 32"},
            {"860", "43 53 30 2C 33"},
            {"862", "43 53 30 2C 31 34"},
            {"863", "43 53 30 2C 34"},
            {"864", "43 53 30 2C 31 39"},
            {"865", "43 53 30 2C 35"},
            {"866", "43 53 30 2C 31 35"},
            {"928", "43 53 30 2C 31 38"},
            {"1250", "43 53 30 2C 31 30"},
            {"1251", "43 53 30 2C 31 36"},
            {"1252", "43 53 30 2C 36"},
            {"1253", "43 53 30 2C 31 31"},
            {"1254", "43 53 30 2C 31 32"},
            {"1255", "43 53 30 2C 31 37"},
            {"1257", "43 53 30 2C 32 31"}

            #endregion
        };

        /// <inheritdoc />
        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

        /// <summary>
        /// Maps a layout font id to the character placed in the text command; any id outside f0, f1
        /// and f2 throws KeyNotFoundException in ProcessText.
        /// </summary>
        [Transient]
        private readonly Dictionary<string, char> fontsEsc = new Dictionary<string, char>
        {
            {"f0", '0'},
            {"f1", '1'},
            {"f2", '2'},
        };

        /// <summary>
        /// Character width and height in dots for each font. InitPrintParams divides the content
        /// width by these widths, and the heights give the vertical advance for text, feed lines
        /// and barcode digits.
        /// </summary>
        [Transient]
        private static readonly Dictionary<string, ElementMetrics> fontsSizes = new Dictionary<string, ElementMetrics>
        {
            {"f0", new ElementMetrics(9, 15)},
            {"f1", new ElementMetrics(12, 20)},
            {"f2", new ElementMetrics(16, 25)},
        };

        /// <summary>
        /// Maps the QR element's size name to the module size that is used both for measuring and
        /// in the print command; an unknown name throws before anything is cached.
        /// </summary>
        [Transient]
        private readonly Dictionary<string, byte> qrModuleSizes = new Dictionary<string, byte>
        {
            {"tiny", 2},
            {"small", 3},
            {"normal", 4},
            {"large", 5},
            {"extralarge", 6},
        };

        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(448, 301, 203, 1, 1, 0, 0);

        /// <summary>
        /// Resolved from the container on every access, not cached. Each graphic element method
        /// returns empty metrics when this yields null, so barcodes, QR codes and images are then
        /// left out.
        /// </summary>
        private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();
        
        public override string Name
        {
            get { return Resources.ZenlarexDriverName; }
        }

        public override string Description
        {
            get { return Resources.ZenlarexDriverDescription; }
        }

        #endregion properties

        /// <summary>
        /// Characters per line come from integer division of the content area width by each font's
        /// dot width; a width of 448 dots would give 448/9=49, 448/12=37 and 448/16=28. baseWidth
        /// only reaches the base call.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            var width = this.ContentAreaSize.Item1;
            font0Width = width / fontsSizes["f0"].Width;
            font1Width = width / fontsSizes["f1"].Width;
            font2Width = width / fontsSizes["f2"].Width;
        }

        #region implementation

        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Html;

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => true;

        /// <inheritdoc />
        public override int? EffectiveWidthInDots => PageSettings.PrintableWidth;

        /// <inheritdoc />
        public override int? EffectiveHeightInDots => PageSettings.PrintableHeight;

        /// <inheritdoc />
        public override int? EffectiveMarginTopInDots => PageSettings.MarginTop;

        /// <inheritdoc />
        public override int? EffectiveDpi => PageSettings.Dpi;

        /// <inheritdoc />
        public override IPrinterPageSettings GetDefaultPageSettings() => DefaultPageSettings;

        /// <inheritdoc />
        public override void StartDocument(IPrintingLayoutContext context)
        {
            // Калибровка принтера - чтобы принтер определил место обреза и включил часть элементов (например HRI), которые по-умолчанию выключены.
            context.Buffer.AddRange(Encoding.ASCII.GetBytes("@\r\n"));
        }

        /// <summary>
        /// The four constants fix the metrics cached for every text line: no barcode margins, one
        /// real line, and one feed unit unless the top margin needs more.
        /// </summary>
        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, bool calculateOnly)
        {
            const int feedLinesCount = 1;
            const int barcodeMarginTop = 0;
            const int barcodeMarginBottom = 0;
            const int realLinesCount = 1;

            //В рамках TSPL нельзя при печати указывать margin top, или дополнительно перевести строку. Поэтому тут хак.
            if (context.Cache.IsSet == false)
            {
                var height = fontsSizes[textElement.FontId].Height;
                
                //Хак вычисляет количество строчек, которое надо вручную перевести, предварительно проверяя не вылезет ли текст за границы печатного пространства,
                //если этого не учесть, то затрется нижняя граница и появляется ложный обрез.
                //Если margin top очень большой.
                var feedLinesCountToMargin = context.PosY <= PageSettings.MarginTop ? PageSettings.MarginTop - context.PosY : feedLinesCount;
                // Cached with the full content width and the font height, so the measuring and
                // writing passes use the same offset and height.
                context.Cache.Set(new ElementMetrics(PageSettings.ContentWidth, height, barcodeMarginTop, barcodeMarginBottom, feedLinesCountToMargin, realLinesCount));
            }
            var metrics = context.Cache.Metrics;
            
            if (calculateOnly == false)
            {
                // Trailing spaces and tabs are dropped. Backslashes are doubled before quotes are
                // escaped, because the reverse order would double the backslashes just added: a"b
                // becomes a\"b, and a\ becomes a\\.
                var text = textElement.Text.TrimEnd(' ', '\t');
                text = text.Replace("\\", "\\\\");
                text = text.Replace("\"", "\\\"");
                text = text.Replace("'", "\\'");
                //инициализация и вывод текста

                var fontId = fontsEsc[textElement.FontId];

                // The X position is the left margin, and the Y position is the current position
                // plus the cached top offset. Then come the mapped font character, the fixed
                // fields 1,1,0,0, R or N for reverse, B or N for bold, and the text in single
                // quotes. The line is encoded with the context encoding, so the selected code page
                // applies.
                var s = string.Format(CultureInfo.InvariantCulture, "T{0},{1},{2},1,1,0,0,{3},{4},F'{5}'\r\n",
                    PageSettings.MarginLeft, context.PosY + metrics.MarginTop, fontId, textElement.IsReverse ? "R" : "N", textElement.IsBold ? "B" : "N", text);
                context.Buffer.AddRange(context.Encoding.GetBytes(s));
            }

            return metrics;
        }

        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly)
        {
            // Zero lines returns empty metrics and leaves the cache untouched.
            if (linesCount == 0)
            {
                return ElementMetrics.Empty;
            }

            // Nothing is written to the buffer; the feed acts only through its height, which is
            // the f0 height times the count, so 3 lines give 45 dots.
            if (!context.Cache.IsSet)
            {
                //Чтобы все корректно учитывали строчки, задаем явно высоту шрифта.
                var feedLinesMetrics = FontsSizes["f0"];
                var height = feedLinesMetrics.Height * linesCount;
                context.Cache.Set(new ElementMetrics(feedLinesMetrics.Width, height));
            }
            return context.Cache.Metrics;
        }

        protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly)
        {
            const int barcodeMarginTop = 3;
            const int barcodeMarginBottom = 3;

            // Without an image helper the barcode cannot be measured, so it is skipped as empty.
            if (ImageHelper == null)
            {
                return ElementMetrics.Empty;
            }
            if (context.Cache.IsSet == false)
            {
                // Measured as EAN-13 with a module width of 2, which matches the narrow bar width
                // written in the command; 3 dots are then added above and below.
                var fontMetrics = ImageHelper.CalcEan13BarcodeSize(barcodeElement, 2);
                var autoMetrics = fontMetrics.AddMarginsVert(barcodeMarginTop, barcodeMarginBottom); //Штрихкоды очень сильно обрезаются
                context.Cache.Set(autoMetrics);
            }
            var metrics = context.Cache.Metrics;

            if (calculateOnly == false)
            {
                const char barcodeType = '1';

                // The X position comes from the page settings, the measured width and the
                // element's alignment.
                var xPos = PrinterDriverHelper.GetPositionX(PageSettings, metrics.Width, barcodeElement.Align);
                //Параметры на момент печати:
                //N1 - Width in dots of each single bar.
                //N2 - Height in dots of each single bar.
                //N3 - Human readable: 0-hide 1-shows the humanreadable "deciphering" string.
                var height = barcodeElement.IsHri ? metrics.Height - barcodeMarginBottom - fontsSizes["f1"].Height : metrics.Height - barcodeMarginBottom;
                // The type character is placed directly before the X value, with no comma between
                // them. Y is shifted down by the top margin, and the barcode text is escaped by
                // the helper before it goes inside the quotes.
                var s = string.Format(CultureInfo.InvariantCulture, "B{0}{1},{2},7,{3},0,{4},0,{5},'{6}'\r\n",
                    barcodeType, xPos, context.PosY + barcodeMarginTop, 2, height, barcodeElement.IsHri ? 1 : 0, PrinterDriverHelper.EscapeChars(barcodeElement.Barcode));
                context.Buffer.AddRange(context.Encoding.GetBytes(s));
            }
            return metrics;
        }

        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
        {
            if (ImageHelper == null)
            {
                return ElementMetrics.Empty;
            }

            // The module size is looked up before the cache check because the writing pass needs
            // it as well.
            var moduleSize = qrModuleSizes[qrCodeElement.Size];
            if (context.Cache.IsSet == false)
            {
                var fontMetrics = ImageHelper.CalcQrCodeSize(qrCodeElement, moduleSize);
                //Отступы - константы, т.к. размер QR кода 100% определяется размерами печатного пространства и размерами баркода. Т.к. мы высчитываем размеры через Zxing, а принтер определяет их по содержимому qr кода, то изменения размера происходить не может.
                const int qrMarginTop = 2;
                const int qrMarginBottom = 2;
                var autoMetrics = fontMetrics.AddMarginsVert(qrMarginTop, qrMarginBottom);
                context.Cache.Set(autoMetrics);
            }
            var metrics = context.Cache.Metrics;

            if (calculateOnly == false)
            {
                // This must equal the top margin added during measuring, so the code is printed
                // where its space was reserved.
                const int qrMarginTop = 2;
                // Maps the element's correction level to the printer's level letter; the lookup
                // happens only when writing.
                char correction = PrinterDriver.CorrectionMapLMQH[qrCodeElement.Correction];

                var xPos = PrinterDriverHelper.GetPositionX(PageSettings, metrics.Width, qrCodeElement.Align);
                // The same module size that was used for measuring goes into the command, so the
                // printed size matches the reserved space.
                var s = string.Format(CultureInfo.InvariantCulture, "B2{0},{1},Q,2,{2},{3},0,'{4}'\r\n",
                    xPos, context.PosY + qrMarginTop, correction, moduleSize, qrCodeElement.QrCode);
                context.Buffer.AddRange(context.Encoding.GetBytes(s));
            }
            return metrics;
        }

        protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement, bool calculateOnly)
        {
            if (ImageHelper == null)
            {
                return ElementMetrics.Empty;
            }

            var area = this.ContentAreaSize;
            // A content area with zero or negative width cannot fit an image, so nothing is cached
            // or written.
            if (area.Item1 <= 0)
            {
                return ElementMetrics.Empty;
            }

            if (!context.Cache.IsSet)
            {
                //текст необходимо центрить относительно Content width принтера, а не по ширине картинки
                context.Cache.Set(ImageHelper.CreateImageFromElement(imageElement, area));
            }

            MonoImage image = context.Cache.Image;
            // A null image, for example when the element cannot be converted, yields empty metrics
            // and no output.
            if (image == null)
            {
                return ElementMetrics.Empty;
            }

            if (calculateOnly == false)
            {
                var xPos = PrinterDriverHelper.GetPositionX(PageSettings, image.Width, imageElement.Align);
                var imageBytesAndCount = ImageHelper.ImageToByteArray(image);
                byte[] imageBytes = imageBytesAndCount.Item1;
                int imageByteCount = imageBytesAndCount.Item2;

                //Позиция х
                const byte posXMask = 0x00ff;
                // Each value is split into a low and a high byte: xPos 300 (0x12C) gives low 44
                // and high 1. Values above 65535 lose their upper bits.
                var posXLo = (byte)((xPos >> 0) & posXMask);
                var posXHi = (byte)((xPos >> 8) & posXMask);
                //Позиция у
                var posYLo = (byte)((context.PosY >> 0) & posXMask);
                var posYHi = (byte)((context.PosY >> 8) & posXMask);
                //Количество байт для вывода на печать
                var barcodeByteCountLo = (byte)((imageByteCount >> 0) & posXMask);
                var barcodeByteCountHi = (byte)((imageByteCount >> 8) & posXMask);
                //Высота изображения
                var barcodeHeightLo = (byte)((image.Height >> 0) & posXMask);
                var barcodeHeightHi = (byte)((image.Height >> 8) & posXMask);
                //Формируем буфер для печати

                /*
                P0 X Low byte
                P1 X High byte
                P2 Y Low byte
                P3 Y High byte
                P4 Graphic area horizontal size Low byte
                P5 Graphic area horizontal sise High byte
                P6 Graphic area vertical sise Low byte
                P7 Graphic area vertical sise High byte
                B0 Actual dot data D1D0...D7
                B1 Actual dot data D1D2...D8L..............
                ...
                Bn Actual dot data D1Dn–1Dn...Dn+7
                */

                context.Buffer.AddRange(context.Encoding.GetBytes("LD"));
                // The parameter bytes are written raw, after the encoded command letters, in the
                // order X, Y, size, height; the dot data follows and the command ends with CRLF.
                context.Buffer.AddRange(new[] { posXLo, posXHi, posYLo, posYHi, barcodeByteCountLo, barcodeByteCountHi, barcodeHeightLo, barcodeHeightHi });
                context.Buffer.AddRange(imageBytes);
                context.Buffer.AddRange(context.Encoding.GetBytes("\r\n"));
            }
            // Returns the image's own metrics rather than going through the cache's metrics.
            return image.Metrics;
        }

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            context.Buffer.AddRange(Encoding.ASCII.GetBytes("P\r")); // Обрез бумаги

            //Re-calibration prior to new print job
            context.Buffer.AddRange(Encoding.ASCII.GetBytes("@\r\n"));
        }

        public override void WriteRawCommand(IPrintingLayoutContext context, byte[] data)
        {
            // Appends the raw data and then CRLF in the context encoding through the shared
            // helper.
            PrinterDriver.WriteRawCommandWithNewLine(context, data, context.Encoding.GetBytes("\r\n"));
        }

        /// <inheritdoc />
        public override IEnumerable<IList<byte>> EndDocument(IPrintingLayoutContext context)
        {
            // A page with nothing printed gets no final print command.
            if (context.HasPrintingOnPage)
            {
                //конец страницы.
                context.Buffer.AddRange(Encoding.ASCII.GetBytes("P\r\n"));
            }
            // The whole buffer, with every command added so far, is yielded once as a single
            // chunk.
            yield return context.Buffer;
        }

        #endregion implementation
    }
}
