/*
 * Describes a cheque printer driver model through fixed capability flags, a localized name and
 * description, a constant agent model string and a 42-character line width. It reports IsObsolete
 * as true. InitPrintParams first lets ChequePrinterDriver set up print parameters. It then
 * overwrites the three font widths, either from a caller-supplied base width or from fixed
 * defaults.
 */
namespace Brarovo.Data
{
    using System.ComponentModel;
    using Common.CodeAnnotations;

    using Properties;

    using Framework.Common.Print.VirtualTape.Drivers;
    using Framework.Data;

    [DataClass("AlposAf01Driver")]
    public class AlposAf01Driver : ChequePrinterDriver, ICharCount
    {
        /// <summary>
        /// New instances start with true; the setter accepts either value afterwards.
        /// </summary>
        [HasDefaultValue]
        private bool uploadExternalDataInMainCash = true;

        public bool UploadExternalDataInMainCash
        {
            get { return uploadExternalDataInMainCash; }
            set { uploadExternalDataInMainCash = value; }
        }

        public override string Name
        {
            get { return Resources.AlposAf01DriverName; }
        }

        public override string AgentModel
        {
            get { return "AlposAf01Driver"; }
        }

        public override string Description
        {
            get { return Resources.AlposAf01DriverDescriptionFiscalRegister; }
        }

        public override bool IsObsolete
        {
            get { return true; }
        }

        /// <summary>
        /// Equals the normal-font width that InitPrintParams uses when no base width is given.
        /// </summary>
        public int CharCount { get { return 42; } }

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

        public override bool ZeroCashOnClose
        {
            get { return false; }
        }

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            // The base setup runs first, so the font widths assigned below replace any the base
            // may have set.
            base.InitPrintParams(settings, baseWidth);
            // With a base width, font 0 takes it as is, and fonts 1 and 2 both take what
            // AgentDriverHelper.GetWideFontWidth returns for it.
            if (baseWidth != null)
            {
                var fontSize = baseWidth.Value;
                font0Width = fontSize;
                font1Width = AgentDriverHelper.GetWideFontWidth(fontSize);
                font2Width = AgentDriverHelper.GetWideFontWidth(fontSize);
            }
            else
            {
                // Example: a null baseWidth gives font0Width 42, and font1Width and font2Width 21
                // each.
                font0Width = 42;
                font1Width = 21;
                font2Width = 21;
            }
        }

        public override bool IsBillTaskSupported
        {
            get { return true; }
        }

        public override bool IsRegisterStatusSupported
        {
            get { return true; }
        }
    }
}
