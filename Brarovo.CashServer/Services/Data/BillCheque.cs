/*
 * Holds up to four optional XML fragments, named for positions before and after a bill cheque's
 * header and footer. They are fixed at construction and exposed only through read-only properties.
 */
using System.Xml.Linq;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class BillCheque
    {
        readonly XElement beforeHeader;
        readonly XElement afterHeader;
        readonly XElement beforeFooter;
        readonly XElement afterFooter;

        /// <summary>
        /// Any argument may be omitted and leaves its property null, so callers must check each
        /// fragment before use.
        /// </summary>
        public BillCheque(XElement beforeHeader = null, XElement afterHeader = null, XElement beforeFooter = null, XElement afterFooter = null)
        {
            this.beforeHeader = beforeHeader;
            this.afterHeader = afterHeader;
            this.beforeFooter = beforeFooter;
            this.afterFooter = afterFooter;
        }
        
        public XElement BeforeHeader { get { return beforeHeader; } }

        public XElement AfterHeader { get { return afterHeader; } }

        public XElement BeforeFooter { get { return beforeFooter; } }

        public XElement AfterFooter { get { return afterFooter; } }
    }
}
