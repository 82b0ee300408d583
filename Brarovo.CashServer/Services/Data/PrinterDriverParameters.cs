/*
 * Printer driver settings: device id, three font widths, optional page size and dpi, four margins
 * and five capability flags. They sit in readonly fields set once by the constructor and are
 * exposed only through get-only properties. Default gives a preset instance with an empty device
 * id.
 */
using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    [FrontRootEntity(IsUpgradable = true, IsImmutable = true)]
    public class PrinterDriverParameters : SynchronizedFrontEntity, IPrinterDriverParameters
    {
        private readonly Guid deviceId;

        /// <summary>
        /// The 42 initializers matter only for the parameterless constructor; the full constructor
        /// overwrites all three font widths.
        /// </summary>
        private readonly int font0Width = 42;

        private readonly int font1Width = 42;

        private readonly int font2Width = 42;

        /// <summary>
        /// Null when not specified; CashRegisterDriverParameters passes its widthInDots and
        /// heightInDots here.
        /// </summary>
        private readonly int? pageWidth;

        private readonly int? pageHeight;

        private readonly int? dpi;

        private readonly int marginLeft;

        private readonly int marginRight;

        private readonly int marginTop;

        private readonly int marginBottom;

        private readonly bool canPrintBarCode;

        private readonly bool canPrintLogo;

        private readonly bool canPrintQRCode;

        private readonly bool canPrintImage;

        private readonly bool canUseFontSizes;

        /// <summary>
        /// Argument order: empty id, widths 42/42/21, no page size or dpi, zero margins, barcode
        /// on, logo off, QR code on, image off, font sizes on.
        /// </summary>
        public static PrinterDriverParameters Default = new PrinterDriverParameters(Guid.Empty, 42, 42, 21, null, null, null, 0, 0, 0, 0, true, false, true, false, true);

        /// <summary>
        /// Keeps an empty device id, 42 for each font width, null page size and dpi, zero margins
        /// and all flags false.
        /// </summary>
        public PrinterDriverParameters()
        {
        }

        /// <summary>
        /// Every value is stored as given with no range checks, so zero or negative widths and
        /// margins are accepted.
        /// </summary>
        public PrinterDriverParameters(Guid deviceId, int font0Width, int font1Width, int font2Width,
            int? pageWidth, int? pageHeight, int? dpi,
            int marginLeft, int marginRight, int marginTop, int marginBottom,
            bool canPrintBarCode, bool canPrintLogo, bool canPrintQRCode, bool canPrintImage, bool canUseFontSizes)
        {
            this.deviceId = deviceId;
            this.font0Width = font0Width;
            this.font1Width = font1Width;
            this.font2Width = font2Width;
            this.pageWidth = pageWidth;
            this.pageHeight = pageHeight;
            this.dpi = dpi;
            this.marginLeft = marginLeft;
            this.marginRight = marginRight;
            this.marginTop = marginTop;
            this.marginBottom = marginBottom;
            this.canPrintBarCode = canPrintBarCode;
            this.canPrintLogo = canPrintLogo;
            this.canPrintQRCode = canPrintQRCode;
            this.canPrintImage = canPrintImage;
            this.canUseFontSizes = canUseFontSizes;
        }

        public Guid DeviceId => deviceId;

        public int Font0Width => font0Width;

        public int Font1Width => font1Width;

        public int Font2Width => font2Width;

        public int? PageWidth => pageWidth;

        public int? PageHeight => pageHeight;

        public int? Dpi => dpi;

        public int MarginLeft => marginLeft;

        public int MarginRight => marginRight;

        public int MarginTop => marginTop;

        public int MarginBottom => marginBottom;

        public bool CanPrintBarCode => canPrintBarCode;

        public bool CanPrintLogo => canPrintLogo;

        public bool CanPrintQRCode => canPrintQRCode;

        public bool CanPrintImage => canPrintImage;

        public bool CanUseFontSizes => canUseFontSizes;
    }
}
