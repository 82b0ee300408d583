/*
 * Describes a cheque printer driver through fixed capability flags, a localized name and
 * description and a 43-character line width. It does not override CanUseFontSizes. InitPrintParams
 * sets every font width to 43, whatever base width is passed in.
 */
namespace Brarovo.Data
{
    using System.ComponentModel;
    using Common.CodeAnnotations;

    using Properties;

    using Framework.Common.Print.VirtualTape.Drivers;
    using Framework.Data;

    
    [DataClass("ArtSoftFiscalRegisterDriver")]
    public class ArtSoftFiscalRegisterDriver : ChequePrinterDriver, ICharCount
    {
        public override string AgentModel
        {
            get { return "ArtSoftFiscalRegisterDriver"; }
        }

        public override bool CanPrint
        {
            get { return true; }
        }

        public override string Name
        {
            get { return Resources.ArtSoftFiscalRegisterDriverName; }
        }

        public override string Description
        {
            get { return Resources.ArtSoftFiscalRegisterDriverDescription; }
        }

        
        /// <summary>
        /// Equals the width that InitPrintParams gives all three fonts.
        /// </summary>
        public int CharCount
        {
            get { return 43; }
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
            // baseWidth goes to the base but is otherwise ignored. All three fonts get 43, the
            // value CharCount reports, so text is laid out at one width whatever the font.
            base.InitPrintParams(settings, baseWidth);
            font0Width = 43;
            font1Width = 43;
            font2Width = 43;
        }
    }
}
