/*
 * Turns parsed receipt elements into printer bytes. It extends a base driver and overrides text,
 * feed, barcode, QR, image, start and cut handling, while other capabilities are inherited
 * unchanged. Each Process method computes an element's size once into context.Cache and writes
 * bytes to context.Buffer only when calculateOnly is false. Text formatting is passed to the
 * inherited ProcessText overload with this class's escape and size tables. Barcodes need an
 * IImageHelper from the DI container, and QR codes and images yield no output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Data.Properties;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;
using Brarovo.Framework.Diagnostics.Print;
using Brarovo.Framework.Common.DependencyInjection;

using DataClassAttribute = Brarovo.Framework.Data.DataClassAttribute;
using DataPropertyAttribute = Brarovo.Framework.Data.DataPropertyAttribute;

namespace Brarovo.Data {
    /// <summary>
    /// Принтер чеков, работающий по протоколу Штрих 700.
    /// </summary>
    [DataClass("Shtrih700Driver")]
    public class Shtrih700Driver : EpsonT88Driver {

        /// <summary>
        /// Таблица перевода код-страницы в команду, передаваемую принтеру.
        /// <remarks>ВАЖНО: Этот словарь используется на серверах!
        /// Необходимо обеспечить его языковую нейтральность.</remarks>
        /// </summary>
        [Transient] public static readonly Dictionary<string, string> CodepagesToCommandMapping 
            = new Dictionary<string, string> { { "1251", "" } };

        /// <summary>
        /// Размеры шрифтов - общая ширина и высота символа в пикселях.
        /// </summary>
        [Transient] private static readonly Dictionary<string, ElementMetrics> fontsSizes
            = new Dictionary<string, ElementMetrics> {
                { "f0", new ElementMetrics(12, 18) },   // стандартный
                { "f1", new ElementMetrics(25, 37) },   // шире
                { "f2", new ElementMetrics(25, 37) },   // больше
        };

        /// <summary>
        /// Keyed f0–f2 like fontsSizes. Fonts f1 and f2 share both their sequence and their size,
        /// so they print the same.
        /// </summary>
        [Transient] private readonly Dictionary<string, byte[]> fontsEsc = new Dictionary<string, byte[]> {
            { "f0", new byte[] { 0x1B, 0x46 } },        // стандартный (Esc F) (FS F - отмена)
            { "f1", new byte[] { 0x1B, 0x45 } },        // Esc E - жирный печать (FS E  — Отменяет жирный шрифт)
            { "f2", new byte[] { 0x1B, 0x45 }  }, // Esc E - жирный печать (FS E  — Отменяет жирный шрифт)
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
        /// This is resolved anew on each read; a null result disables barcode output.
        /// </summary>
        private static IImageHelper ImageHelper =>
    DiHelper.Container.Resolve<IImageHelper>();

        #endregion


        #region PrinterDriver implementation

        public override string Name => Resources.Shtrih700DriverName;
        public override string Description => Resources.Shtrih700DriverDescription;

        /// <summary>
        /// Returns the shared static table, so every instance sees the same single 1251 entry.
        /// </summary>
        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping
            => CodepagesToCommandMapping;

        /// <summary>
        /// Fixed widths set after the base call replace its values whatever baseWidth is: f0 gets
        /// 48, and f1 and f2 get 23.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth) {
            base.InitPrintParams(settings, baseWidth);
            this.font0Width = 48;
            this.font1Width = 23;
            this.font2Width = 23;
        }
        #endregion
        #region IPrinter implementation

        [Transient]
        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Cp866;

        #endregion


        public Shtrih700Driver() { }


        /// <summary>
        /// Only appends a two-byte prefix. Unlike the Shtrih-600 driver, it sends no code-page
        /// bytes.
        /// </summary>
        public override void StartDocument(IPrintingLayoutContext context) {

            context.Buffer.AddRange(new byte[] { 0x1B, 0x40 });
        }


        /// <summary>
        /// Forwards this class's own tables and calculateOnly to the inherited overload.
        /// </summary>
        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement
                , bool calculateOnly) {

            return ProcessText(context, textElement, fontsEsc, fontsSizes, fontAttributesEsc, calculateOnly);

        }


        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly) {

            if(linesCount == 0) return ElementMetrics.Empty;

            // Uses the f0 size; 3 lines give 12 x 54 pixels.
            if(!context.Cache.IsSet) {
                var fontSize = fontsSizes["f0"];
                context.Cache.Set(new ElementMetrics(fontSize.Width, fontSize.Height * linesCount));
            }
            var result = context.Cache.Metrics;

            // Writes 0x0D then linesCount 0x0A bytes. A negative count makes Enumerable.Repeat
            // throw here.
            if(!calculateOnly) {
                context.Buffer.Add(0x0D);
                context.Buffer.AddRange(Enumerable.Repeat((byte)0x0a, linesCount));
            }

            return result;
        }

        protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context
            , BarcodeElement barcodeElement, bool calculateOnly) {

            // With no helper, the element has no size and no bytes.
            if(ImageHelper == null) return ElementMetrics.Empty;

            if(!context.Cache.IsSet)
                context.Cache.Set(ImageHelper.CalcEan13BarcodeSize(barcodeElement, 2));

            var result = context.Cache.Metrics;

            // Sends a fixed sizing prefix, then the encoded barcode text, then a closing 0x0D.
            if(!calculateOnly) {
                context.Buffer.AddRange(new byte[] { 0x1B, 0x28, 0x42, 0x13, 0x00, 0x00, 0x02, 0x00, 0x20, 0x00, 0x10 }); //  установка размера штриход в пикселях
                context.Buffer.AddRange(context.Encoding.GetBytes(barcodeElement.Barcode));
                context.Buffer.Add(0x0D);
            }

            return result;
        }

        /// <summary>
        /// QR codes and images take no space and write nothing.
        /// </summary>
        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
            => ElementMetrics.Empty;

        protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement, bool calculateOnly)
            => ElementMetrics.Empty;


        /// <summary>
        /// Appends the single byte 0x0C.
        /// </summary>
        public override void ProcessPagecut(IPrintingLayoutContext context) {
            context.Buffer.AddRange(new byte[] { 0x0C });
        }
    }
}
