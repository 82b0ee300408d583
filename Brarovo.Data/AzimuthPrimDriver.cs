/*
 * Describes a fiscal registrar cheque printer driver with a 42-character line, font sizes,
 * barcodes and QR codes, but no logo or image printing. After the ChequePrinterDriver setup,
 * InitPrintParams sets the three font widths. Fonts 0 and 1 share the base width and font 2 gets a
 * wide width derived from it.
 */
namespace Brarovo.Data
{
    using System.ComponentModel;
    using Common.CodeAnnotations;

    using Properties;

    using Framework.Common.Print.VirtualTape.Drivers;
    using Framework.Data;

    [DataClass("AzimuthPrimDriver")]
    public class AzimuthPrimDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel
        {
            get { return "AzimuthPrimDriver"; }
        }

        public override string Name
        {
            get { return Resources.AzimuthPrimDriverName; }
        }

        public override string Description
        {
            get { return Resources.AzimuthPrimDriverDescriptionFiscalRegistrar; }
        }

        /// <summary>
        /// Equals the default font 0 width set in InitPrintParams.
        /// </summary>
        public int CharCount
        {
            get { return 42; }
        }

        public override bool CanPrint
        {
            get { return true; }
        }

        public override bool CanUseFontSizes
        {
            get { return true; }
        }

        public override bool CanPrintBarcode
        {
            get { return true; }
        }

        public override bool CanPrintQrCode
        {
            get { return true; }
        }

        public override bool CanPrintLogo
        {
            get { return false; }
        }

        public override bool CanPrintImage
        {
            get { return false; }
        }

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            // Example: baseWidth 48 gives font 0 and font 1 the value 48, and font 2 the value of
            // GetWideFontWidth(48). A null baseWidth gives 42, 21 and 21, so only the null branch
            // narrows font 1.
            if (baseWidth != null)
            {
                var fontSize = baseWidth.Value;
                font0Width = fontSize;
                font1Width = fontSize;
                font2Width = AgentDriverHelper.GetWideFontWidth(fontSize);
            }
            else
            {
                font0Width = 42;
                font1Width = 21;
                font2Width = 21;
            }
        }
    }
}
