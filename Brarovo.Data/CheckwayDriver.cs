/*
 * EpsonT88Driver-based driver whose QR code and logo output depends on the CheckwayProduct set in
 * ProductId. ProcessQrCode chooses the Print1000 or Print3000 byte sequence and falls back to the
 * inherited path when ProductId matches neither constant; ProcessLogo has only a Print1000
 * variant. Each routine sets context.Cache once, returns the cached metrics, and writes to
 * context.Buffer only when calculateOnly is false. A measuring pass and a later printing pass
 * therefore report the same size. The two QR routines are public and static so other drivers can
 * reuse them, and they return empty metrics when resolving IImageHelper gives null.
 */
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <remarks>
    /// Перед манипуляциями с этим классом (в том числе с Description), следует проконсультироваться с
    /// Экспертом МодульКасса
    /// </remarks>
    [DataClass("CheckwayDriver")]
    public class CheckwayDriver : EpsonT88Driver
    {
        /// <summary>
        /// Chooses which product-specific QR and logo branches run; a value that matches neither
        /// constant uses the inherited handling.
        /// </summary>
        private CheckwayProduct productId;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CheckwayDriver() { }

        public CheckwayDriver(CheckwayProduct productId)
        {
            this.productId = productId;
        }

        public CheckwayProduct ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        /// <summary>
        /// Resolved from the DI container on every access, not stored; the QR routines read it more
        /// than once per call.
        /// </summary>
        private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();

        public override string Name
        {
            get { return "Checkway"; }
        }

        public override string Description
        {
            get { return Properties.Resources.CheckwayDriverDescription; }
        }

        protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, Framework.Common.Print.VirtualTape.ParsedElements.QrCodeElement qrCodeElement, bool calculateOnly)
        {
            // A CompareTo result of 0 is how the code tests equality against each product
            // constant.
            if (CheckwayProduct.PRINT1000.CompareTo(ProductId) == 0)
            {
                return ProcessQrCodePrint1000(context, qrCodeElement, calculateOnly);
            }
            if (CheckwayProduct.PRINT3000.CompareTo(ProductId) == 0)
            {
                return ProcessQrCodePrint3000(context, qrCodeElement, calculateOnly);
            }
            return base.ProcessQrCode(context, qrCodeElement, calculateOnly);
        }

        protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement, bool calculateOnly)
        {
            // PRINT3000 and any other product use the inherited logo handling.
            if (CheckwayProduct.PRINT1000.CompareTo(ProductId) == 0)
            {
                return ProcessLogoPrint1000(context, logoElement, calculateOnly);
            }
            return base.ProcessLogo(context, logoElement, calculateOnly);
        }

        private ElementMetrics ProcessLogoPrint1000(IPrintingLayoutContext context, LogoElement logoElement, bool calculateOnly)
        {

            // The logo size is fixed: the printable width minus both margins, by 100; for example,
            // a width of 576 with margins 8 and 8 gives 560 by 100.
            if (!context.Cache.IsSet)
            {
                context.Cache.Set(new ElementMetrics(PageSettings.PrintableWidthOrDefault - PageSettings.MarginLeft - PageSettings.MarginRight, 100));
            }
            var metrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                // The Align value is looked up in AlignsEsc012 to get the alignment byte placed in
                // the first command.
                var align = AlignsEsc012[logoElement.Align];
                // Writes the alignment command, then a fixed logo command sequence.
                context.Buffer.AddRange(new byte[]
                {
                    0x1b, 0x61, align,
                    0x1d, 0x54, 0x1c, 0x70, 0x01, 0x30
                });
                // Sends the alignment command again with 0 so that later content does not keep
                // this element's alignment; left-aligned elements skip this.
                if (logoElement.Align != "left")
                {
                    context.Buffer.AddRange(new byte[] { 0x1b, 0x61, 0 });
                }
            }

            return metrics;

        }

        public static ElementMetrics ProcessQrCodePrint1000(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
        {
            // The check runs before the cache is touched, so with no helper nothing is measured or
            // written.
            if (ImageHelper == null)
            {
                return ElementMetrics.Empty;
            }
            // Maps the size name to a module size; for example, "normal" gives 8, and a name not
            // in QrModuleSizes throws KeyNotFoundException.
            byte moduleSize = QrModuleSizes[qrCodeElement.Size];

            // Only the first call for an element computes the size, and later calls, including the
            // printing pass, reuse the cached metrics.
            if (!context.Cache.IsSet)
            {
                context.Cache.Set(ImageHelper.CalcQrCodeSize(qrCodeElement, moduleSize));
            }
            var metrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                var align = AlignsEsc012[qrCodeElement.Align];
                // Print1000 uses CorrectionMap0123, while Print3000 uses CorrectionMapLMQH for the
                // same Correction key.
                var correction = CorrectionMap0123[qrCodeElement.Correction];
                // The store command gives the data length as two bytes, low byte first; for
                // example, a 300-character code gives 0x2C followed by 0x01.
                context.Buffer.AddRange(new byte[]
                {
                    0x1b, 0x61, align,
                    //set module size
                    0x1d, 0x28, 0x6B, 0x30, 0x67, moduleSize,
                    //set error correction
                    0x1d, 0x28, 0x6B, 0x30, 0x69, (byte)correction,
                    //store data
                    0x1d, 0x28, 0x6B, 0x30, 0x80, (byte)(qrCodeElement.QrCode.Length & 0xFF), (byte)((qrCodeElement.QrCode.Length >> 8) & 0xFF)
                });
                // The payload bytes come after the header and are encoded with the context's
                // encoding.
                context.Buffer.AddRange(context.Encoding.GetBytes(qrCodeElement.QrCode));
                //print
                context.Buffer.AddRange(new byte[] { 0x1d, 0x28, 0x6B, 0x30, 0x81 });
                if (qrCodeElement.Align != "left")
                {
                    context.Buffer.AddRange(new byte[] { 0x1b, 0x61, 0 });
                }
            }

            return metrics;
        }

        /// <summary>Обработка QR-кода для Checkway Print3000</summary>
        public static ElementMetrics ProcessQrCodePrint3000(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
        {
            if (ImageHelper == null)
            {
                return ElementMetrics.Empty;
            }
            byte moduleSize = QrModuleSizes[qrCodeElement.Size];

            if (!context.Cache.IsSet)
            {
                context.Cache.Set(ImageHelper.CalcQrCodeSize(qrCodeElement, moduleSize));
            }
            var metrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                var align = AlignsEsc012[qrCodeElement.Align];
                var correction = CorrectionMapLMQH[qrCodeElement.Correction];
                // Unlike Print1000, the module size goes into the width and height command, and
                // there is no two-byte length before the data.
                context.Buffer.AddRange(
                    new byte[]
                    {
                        0x1b, 0x61, align,
   						// Устанавливаем ширину рисунка и высоту
   						0x1D, 0x6F, 0x00, moduleSize, 0x00, 0x02,
   						// Команда сохранения рисунка
   						0x1D, 0x6B, 0x0b,
                        // Уровень коррекции
                        (byte)correction,
                        // Командный код - код QR 
                        0x41,
                        // Длина штрих-кода: 
                        0x2c
                    }
                );
                context.Buffer.AddRange(context.Encoding.GetBytes(qrCodeElement.QrCode));
                // A single zero byte follows the payload and ends this sequence.
                context.Buffer.AddRange(new byte[] { 0x00 });
                if (qrCodeElement.Align != "left")
                {
                    context.Buffer.AddRange(new byte[] { 0x1b, 0x61, 0 });
                }
            }
            return metrics;
        }

        /// <summary>
        /// Used by both product routines; keys are case-sensitive size names, and any other Size
        /// value throws on lookup.
        /// </summary>
        private readonly static Dictionary<string, byte> QrModuleSizes = new Dictionary<string, byte>
        {
            { "tiny", 5 }, { "small", 6 }, { "normal", 8 }, { "large", 10 }, { "extralarge", 11 }
        };
    }
}
