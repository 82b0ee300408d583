/*
 * Describes an external cash register as a cheque printer driver, with a fixed agent model string
 * and every printing capability flag set to true. No output methods are overridden, so all
 * printing behaviour comes from ChequePrinterDriver.
 */
using JetBrains.Annotations;
using log4net;
using Brarovo.Framework.Data;
using Brarovo.Framework.Db;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Printing;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
namespace Brarovo.Data {
    /// <summary>
    /// Драйвер внешнего кассового аппарата
    /// </summary>
    public partial class ExternalCashRegisterDriver : ChequePrinterDriver {
        public override string Name { get { return Resources.ExternalCashRegisterDriverName; } }
        /// <summary>
        /// A fixed identifier, while Name and Description both come from the same localized
        /// resource.
        /// </summary>
        public override string AgentModel { get { return "ExternalCashRegisterDriver"; } }
        public override string Description { get { return Resources.ExternalCashRegisterDriverName; } }
        public override bool CanPrint
        {
            get { return true; }
        }

        public override bool CanPrintBarcode => true;

        public override bool CanPrintQrCode => true;

        public override bool CanPrintLogo => true;

        public override bool CanPrintImage => true;
        
    }
}
