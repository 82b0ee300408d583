/*
 * Turns parsed receipt elements into a byte stream for a printer. Each Process method either
 * appends escape sequences and encoded text to context.Buffer or, when calculateOnly is set, only
 * returns the element's size in pixels. A size is computed once, while context.Cache is unset, and
 * read back on later calls, so a measuring pass and a writing pass report the same metrics. Text
 * goes through the inherited ProcessText overload using this class's font tables. Barcodes depend
 * on an IImageHelper taken from the DI container, and QR codes and images produce nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Data.Properties;

using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

using DataClassAttribute = Brarovo.Framework.Data.DataClassAttribute;

namespace Brarovo.Data {
    /// <summary>
    /// Принтер чеков, работающий по протоколу Штрих-600.
    /// </summary>
    [DataClass("Shtrih600Driver")]
    public class Shtrih600Driver : PortWriterDriver {

        /// <summary>
        /// Таблица перевода код-страницы в команду, передаваемую принтеру.
        /// <remarks>ВАЖНО: Этот словарь используется на серверах!
        /// Необходимо обеспечить его языковую нейтральность.</remarks>
        /// </summary>
        [Transient] public static readonly Dictionary<string, string> CodepagesToCommandMapping
            = new() { { "866", "1B 52 01" }, { "1251", "1B 52 00" } };

        /// <summary>
        /// Размеры шрифтов - общая ширина и высота символа в пикселях.
        /// </summary>
        [Transient] private static readonly Dictionary<string, ElementMetrics> fontsSizes = new() {
            { "f0", new ElementMetrics(19, 29) },   // стандартный
            { "f1", new ElementMetrics(24, 36) },   // шире (+28%)
            { "f2", new ElementMetrics(38, 57) },   // больше (x2)
        };

        /// <summary>
        /// Escape sequences that select each font. They use the same f0–f2 keys as fontsSizes
        /// because both tables are handed together to ProcessText. This is an instance field, so
        /// each driver object holds its own arrays.
        /// </summary>
        [Transient] private readonly Dictionary<string, byte[]> fontsEsc = new() {
            { "f0", new byte[] { 0x1B, 0x50 } },        // стандартный (Esc P)
            { "f1", new byte[] { 0x1B, 0x58, 0x2D, 0x00, 0x00 } },  // шире (+28%) (=45 символов в строке)
            { "f2", new byte[] { 0x1B, 0x58, 0x48, 0x00, 0x00 } },  // шире и выше (x2)
        };

        // Esc 4 - подчеркнутый
        // Esc 5 - перечеркнутый
        // Esc - 1 - inverted (белые символы на чёрном поле) Только при печати DOC.BMP.

        [Transient] private readonly FontAttributesEsc fontAttributesEsc =
            new FontAttributesEsc(italicSet: null, italicCancel: null,
                underlineSet: new byte[] { 0x1B, 0x34 }, underlineCancel: new byte[] { 0x1B, 0x35 },
                boldSet: null, boldCancel: null,
                reverseSet: new byte[] { 0x1B, 0x2D, 0x01 }, reverseCancel: new byte[] { 0x1B, 0x2D, 0x00 });

        #region Поставление Ean13 штрих-кода

        /// <summary>
        /// This is resolved from the DI container on every read. ProcessBarcode reads it for the
        /// null check and again when it has to measure.
        /// </summary>
        private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();

        #endregion

        #region PrinterDriver implementation

        public override string Name => Resources.Shtrih600DriverName;
        public override string Description => Resources.Shtrih600DriverDescription;

        /// <summary>
        /// Returns the shared static table, so every instance sees any edit to it. Keys are
        /// code-page numbers as text, and values are space-separated hex bytes.
        /// </summary>
        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping
            => CodepagesToCommandMapping;

        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes
            => fontsSizes;

        /// <summary>
        /// The widths are assigned after the base call, so they replace whatever it set. Here
        /// baseWidth never changes them: f0 is always 30.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth) {
            base.InitPrintParams(settings, baseWidth);
            this.font0Width = 30;
            this.font1Width = 24;
            this.font2Width = 15;
        }

        #endregion
        #region IPrinter implementation

        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Cp866;

        /// <summary>
        /// These flags match the Process methods below: only barcodes write bytes, while QR codes
        /// and images return ElementMetrics.Empty.
        /// </summary>
        public override bool CanPrintBarcode => true;
        public override bool CanPrintQrCode => false;
        public override bool CanPrintLogo => false;
        public override bool CanPrintImage => false;

        public override IPrinterPageSettings GetDefaultPageSettings() => PrinterPageSettings.Default;

        public override PrinterSupportedRawCommands GetSupportedRawCommands()
            => Shtrih600SupportedRawCommands;

        #endregion


        /// <summary>
        /// Writes only a fixed byte prefix to context.Buffer and reads nothing from the context.
        /// </summary>
        public override void StartDocument(IPrintingLayoutContext context) {

            // выбор Cp866
            context.Buffer.AddRange(new byte[] { 0x1B, 0x40, 0x1B, 0x21, 0x00 });

        }


        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, bool calculateOnly) {

            return ProcessText(context, textElement, fontsEsc, fontsSizes, fontAttributesEsc, calculateOnly);

        }


        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly) {

            // Zero lines take no space, write no bytes and leave the cache unset.
            if(linesCount == 0) return ElementMetrics.Empty;

            // The size is the f0 width by the f0 height times the count. For example, 3 lines give
            // 19 x 87.
            if(!context.Cache.IsSet) {
                var fontSize = fontsSizes["f0"];
                context.Cache.Set(new ElementMetrics(fontSize.Width, fontSize.Height * linesCount));
            }
            var result = context.Cache.Metrics;

            // Writes 0x0D and then one 0x0A per line, so 3 lines give 0D 0A 0A 0A. A negative
            // count makes Enumerable.Repeat throw here, but not in a calculateOnly call.
            if(!calculateOnly) {
                context.Buffer.Add(0x0D);
                context.Buffer.AddRange(Enumerable.Repeat((byte)0x0a, linesCount));
            }

            return result;
        }

        protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly) {

            // With no helper registered, the barcode takes no space and writes nothing.
            if(ImageHelper == null) return ElementMetrics.Empty;

            if(!context.Cache.IsSet)
                context.Cache.Set(ImageHelper.CalcEan13BarcodeSize(barcodeElement, 2));

            var result = context.Cache.Metrics;

            // The command prefix is fixed, so only the barcode string, encoded with
            // context.Encoding, varies between barcodes.
            if(!calculateOnly) {
                // ESC P - ширина строки 300 пикс., DPI = 320
                // ESC ( B 12 0 0 2 0 >Тх16=125 (X) >Тх16=4 (BarWidth) - ширина штриха в точках
                context.Buffer.AddRange(new byte[] {
                    0x1B, 0x50,                 // Пересброс принтера
                    0x1B, 0x28, 0x42, 0x12, 0x00, 0x00, 0x02, 0x00, 0x7d, 0x00, 0x04
                }); // установка размера штриход в пикселях. X - расстояние от края, см.  ImageHelper.HColor.Barcode
                context.Buffer.AddRange(context.Encoding.GetBytes(barcodeElement.Barcode));
            }

            return result;
        }

        /// <summary>
        /// No QR bytes and no height, which matches CanPrintQrCode being false.
        /// </summary>
        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly) {

            return ElementMetrics.Empty;
        }

        protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement, bool calculateOnly) {

            return ElementMetrics.Empty;
        }


        /// <summary>
        /// Appends a fixed four-byte sequence and returns no metrics.
        /// </summary>
        public override void ProcessPagecut(IPrintingLayoutContext context) {

            context.Buffer.AddRange(new byte[] { 0x1D, 0x56, 0x41, 0x03, });   // отличается от Custom_D60
        }


        #region Supported raw commands
        /// <summary>
        /// The first four constructor arguments are null. The fifth lists four options with the
        /// short signal as the default, and the sixth holds only the external-port option, marked
        /// as the default. GetSupportedRawCommands returns this same static object for every
        /// instance.
        /// </summary>
        [Transient]
        public static PrinterSupportedRawCommands Shtrih600SupportedRawCommands = new PrinterSupportedRawCommands(
           null,
           null,
           null,
           null,
           new List<PrinterRawCommandOption>
           {
               new PrinterRawCommandOption("1B 28 37 30", Resources.StartSignalBeep, isDefault: false),
               new PrinterRawCommandOption("1B 28 37 31", Resources.ShortSignalBeep, isDefault: true),
               new PrinterRawCommandOption("1B 28 37 32", Resources.ErrorSignalBeep, isDefault: false),
               new PrinterRawCommandOption("1B 70 00 00 00", Resources.PrinterExternalPort0, isDefault: false),
           },
           new List<PrinterRawCommandOption>
           {
               new PrinterRawCommandOption("1B 70 00 00 00", Resources.PrinterExternalPort0, isDefault: true),
           }
       );
        #endregion
    }
}
