/*
 * Describes the driver for one fiscal register that prints text only, with font sizes off and cash
 * zeroed on close. Its line width comes from the caller's baseWidth when one is given and is 39
 * otherwise. InitPrintParams stores that width in all three inherited font widths and in the
 * charCount field behind CharCount.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Data.Properties;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер для фискального регистратора IKS-SPS
    /// </summary>
    [DataClass("IksSpsDriver")]
    public class IksSpsDriver : ChequePrinterDriver, ICharCount
    {
        public override string Name
        {
            get { return Resources.IksSpsDriverName; }
        }
        public override string AgentModel { get { return "IksSpsDriver"; } }

        public override bool CanUseFontSizes => false;

        public override string Description
        {
            get { return Resources.IksSpsDriverDescriptionFiscalRegister; }
        }
        public override bool CanPrint
        {
            get { return true; }
        }

        /// <summary>
        /// Количество символов на ФР
        /// </summary>
        public int CharCount
        {
            // Returns 39 from the field initializer until InitPrintParams runs, and the width
            // chosen there afterwards.
            get { return charCount; }
        }

        public override bool CanPrintBarcode => false;

        public override bool CanPrintQrCode => false;

        public override bool CanPrintLogo => false;

        public override bool CanPrintImage => false;

        public override bool ZeroCashOnClose => true;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // A baseWidth of 42 sets all three font widths and CharCount to 42; a null baseWidth
            // falls back to 39.
            if (baseWidth.HasValue)
            {
                font0Width = baseWidth.Value;
                font1Width = baseWidth.Value;
                font2Width = baseWidth.Value;
                charCount = baseWidth.Value;
            }
            else
            {
                font0Width = 39;
                font1Width = 39;
                font2Width = 39;
                charCount = 39;
            }
        }

        /// <summary>
        /// Ширина ленты в символах.
        /// </summary>
        private int charCount = 39;
    }
}
