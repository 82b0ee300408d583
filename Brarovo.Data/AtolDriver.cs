/*
 * Describes a fiscal registrar cheque printer driver. It has a 30-character line and barcode and
 * QR code support, prints no logos or images, and reports ZeroCashOnClose as true. InitPrintParams
 * runs the base setup and then gives all three font widths one value, so the wider fonts are never
 * wider than the normal one.
 */
namespace Brarovo.Data
{
    using System.ComponentModel;
    using Common.CodeAnnotations;

    using Properties;

    using Framework.Common.Print.VirtualTape.Drivers;
    using Framework.Data;

    
    [DataClass("AtolDriver")]
    public class AtolDriver : ChequePrinterDriver, ICharCount
    {
        public override string Name
        {
            get { return Resources.AtolDriverName; }
        }

        public override string AgentModel
        {
            get { return "AtolDriver"; }
        }

        public override bool CanUseFontSizes
        {
            get { return true; }
        }

        public override string Description
        {
            get { return Resources.AtolDriverDescriptionFiscalRegistrar; }
        }

        public override bool CanPrint
        {
            get { return true; }
        }

        
        /// <summary>
        /// Equals the default that InitPrintParams gives each font when no base width is supplied.
        /// </summary>
        public int CharCount
        {
            get { return 30; }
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
            get { return true; }
        }

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            // A given base width is copied to all three fonts with no scaling: for example,
            // baseWidth 32 gives 32, 32 and 32. With no base width, all three fall back to 30.
            if (baseWidth != null)
            {
                var fontSize = baseWidth.Value;
                font0Width = fontSize;
                font1Width = fontSize;
                font2Width = fontSize;
            }
            else
            {
                font0Width = 30;
                font1Width = 30;
                font2Width = 30;
            }
        }
    }
}
