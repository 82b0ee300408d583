/*
 * Describes a fiscal register cheque printer driver with a 42-character line, font size, barcode
 * and QR code support, and no logo or image printing. InitPrintParams runs the ChequePrinterDriver
 * setup and then replaces the three font widths. When a base width is supplied, only font 2 is
 * widened.
 */
namespace Brarovo.Data
{
    using System.ComponentModel;
    using Common.CodeAnnotations;

    using Properties;

    using Framework.Common.Print.VirtualTape.Drivers;
    using Framework.Data;

    [DataClass("AzimuthFnPrimDriver")]
    public class AzimuthFnPrimDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel
        {
            get { return "AzimuthFnPrimDriver"; }
        }

        public override string Name
        {
            get { return Resources.AzimuthFnPrimDriverName; }
        }

        public override string Description
        {
            get { return Resources.AzimuthFnPrimDriverDescriptionFiscalRegister; }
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
            // With a base width, fonts 0 and 1 both take it unchanged, and only font 2 goes
            // through AgentDriverHelper.GetWideFontWidth. Without one, the defaults are 42, 21 and
            // 21, so font 1 is half width in that branch but full width in this one.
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
