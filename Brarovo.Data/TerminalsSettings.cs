using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Привязки принтеров к терминалам
    /// </summary>
    [DataClass("TerminalsSettings")]
    public class TerminalsSettings
    {
        #region Properties

        /// <summary>
        /// Привязки принтеров для печати чеков к терминалам
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<Terminal, IPrinterDevice> billPrintersBindings = new Dictionary<Terminal, IPrinterDevice>();

        /// <summary>
        /// Each terminal maps to at most one bill printer, because dictionary keys are unique. The
        /// map starts empty and the property always returns the same instance.
        /// </summary>
        public Dictionary<Terminal, IPrinterDevice> BillPrintersBindings
        {
            get { return billPrintersBindings; }
        }

        /// <summary>
        /// Привязки принтеров для печати пречеков к терминалам
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<Terminal, IPrinterDevice> reservePrintersBindings = new Dictionary<Terminal, IPrinterDevice>();

        /// <summary>
        /// Bindings for precheck printers, kept apart from bill printers. A terminal can have an
        /// entry in one map, in both, or in neither.
        /// </summary>
        public Dictionary<Terminal, IPrinterDevice> ReservePrintersBindings
        {
            get { return reservePrintersBindings; }
        }

        #endregion
    }
    
}
