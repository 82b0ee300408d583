/*
 * Describes the driver for one fiscal registrar that prints text only. Barcodes, QR codes, logos
 * and images are all disabled, font sizes are off and cash is zeroed on close. Every font is 28
 * characters wide, and CharCount reports the same 28.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Data.Properties;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер для фискального регистратора ICS
    /// </summary>
    [DataClass("IcsDriver")]
    public class IcsDriver : ChequePrinterDriver, ICharCount
    {
        public override string Name { get { return Resources.IcsDriverName; } }
        public override string AgentModel { get { return "IcsDriver"; } }

        public override bool CanUseFontSizes => false;

        public override string Description { get { return Resources.IcsDriverDescriptionFiscalRegistrar; } }
        public override bool CanPrint
        {
            get { return true; }
        }

        /// <summary>
        /// Количество символов на ФР
        /// </summary>
        public int CharCount
        {
            get
            {
                // Hard-coded to match the widths set in InitPrintParams; if one is changed without
                // the other, the two disagree.
                return 28;
            }
        }

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        public override bool ZeroCashOnClose => true;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // After the base setup, all three fonts get one width, which fits CanUseFontSizes
            // being false.
            font0Width = 28;
            font1Width = 28;
            font2Width = 28;
        }
        
    }
}
