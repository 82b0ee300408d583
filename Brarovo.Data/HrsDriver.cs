/*
 * Describes the obsolete driver for one fiscal register. It enables every printing capability,
 * turns font sizes off and zeroes cash on close. Its character count is read from the inherited f0
 * width rather than stored in a field of its own.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Data.Properties;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
    /// <summary>
    /// Деприцированный драйвер для фискального регистратора ХРС
    /// </summary>
    [DataClass("HrsDriver")]
    [Obsolete]
    public class HrsDriver : ChequePrinterDriver, ICharCount
    {
        public override string Name { get { return Resources.HrsDriverName; } }
        public override string AgentModel { get { return "HrsDriver"; } }
        public override string Description { get { return Resources.HrsDriverDescriptionFiscalRegister; } }

        /// <summary>
        /// Количество символов на ФР
        /// </summary>
        public int CharCount
        {
            get
            {
                // Follows whatever width the inherited print setup left in font0Width, since this
                // class never assigns it.
                return font0Width;
            }
        }

        public override bool CanPrint
        {
            get { return true; }
        }

        public override bool CanUseFontSizes => false;

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => true;

        public override bool CanPrintImage => true;

        public override bool ZeroCashOnClose => true;
        
    }
}
